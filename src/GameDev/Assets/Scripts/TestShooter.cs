/*
 * Moves this object with WASD, turns it to face the mouse, and spawns a test bullet along that
 * facing on each left click.
 */
using UnityEngine;

public class TestShooter : MonoBehaviour
{
    public GameObject testBulletPrefab;
    public float moveSpeed = 1f;
    public float reverseMultiplier = 1f;

    // Update is called once per frame
    void Update()
    {
        // Moves moveSpeed units per frame, not scaled by Time.deltaTime. When both keys of a pair
        // are held, W wins over S and A over D.
        if (Input.GetKey(KeyCode.W))
            transform.position += new Vector3(0, moveSpeed, 0);
        else if (Input.GetKey(KeyCode.S))
            transform.position += new Vector3(0, -moveSpeed, 0);
        if (Input.GetKey(KeyCode.A))
            transform.position += new Vector3(-moveSpeed, 0, 0);
        else if (Input.GetKey(KeyCode.D))
            transform.position += new Vector3(moveSpeed, 0, 0);
        var difference = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position);
        difference.Normalize();
        // Angle from the world right axis to the mouse: mouse straight above gives 90 degrees,
        // straight left 180.
        var rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        // Dividing by reverseMultiplier scales the angle. The default 1 leaves it unchanged; 2
        // turns only halfway, so 90 becomes 45.
        transform.rotation = Quaternion.Euler(0, 0, rotationZ / reverseMultiplier);
        // The bullet inherits this rotation, so its local-right movement follows the aim.
        if (Input.GetMouseButtonDown(0))
            Instantiate(testBulletPrefab, transform.position, transform.rotation);
    }
}
