/*
 * Builds the tutorial background on Start: advances the shared time of day in GameMasterTutorial,
 * removes any lighting already under this object, then spawns one random pink cliff, one random
 * red cliff, and the lighting prefab for the new time of day under the camera. Each Start moves
 * the time of day one step forward, so repeated starts cycle through the lighting variants.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundTutorial : MonoBehaviour
{
    [Header("Objects")]
    public GameObject[] pinkCliffs;

    public GameObject[] redCliffs;

    public GameObject[] lightings;

    private Camera2DFollow cam2d;

    public float pinkY = -13.3f;

    public float redY = -36.9f;

    private List<int> dataList = new List<int>();

    public bool bossLevel;

    private void Start() {
        cam2d = GameObject.Find("Camera").GetComponent<Camera2DFollow>();
        GameMasterTutorial gm = GameMasterTutorial.gm;

        // Wraps after the last index: with numTimesOfDay 3, 0 becomes 1, 1 becomes 2, and 2
        // becomes 0.
        gm.timeOfDay++;

		if(gm.timeOfDay > gm.numTimesOfDay-1)
		{
			gm.timeOfDay = 0;
		}

        // Children are matched to lighting prefabs by name; Destroy is deferred to the end of the
        // frame, so removing them here does not disturb this loop. All sounds are stopped on each
        // match.
        foreach (Transform child in transform)
        {
            for(int i = 0; i < lightings.Length; i++)
            {
                if(child.name == lightings[i].name)
                {
                    Destroy(child.gameObject);

                    if(AudioManager.instance != null) AudioManager.instance.StopAllSounds();

                    Debug.Log("Lighting Destroyed");
                }
            }
        }

        // dataList holds pink index, red index and time of day in that order; Random.Range with
        // ints excludes the upper bound, so each index is valid for a non-empty array.
        dataList.Add(Random.Range(0, pinkCliffs.Length));   
        dataList.Add(Random.Range(0, redCliffs.Length));

        dataList.Add(gm.timeOfDay);
        
        SpawnCliff(0, dataList[0]);
        SpawnCliff(1, dataList[1]);
        InstantiateLighting(dataList[2]);
    }

    /// <summary>
    /// color 0 spawns from pinkCliffs at local y pinkY and 1 from redCliffs at local y redY; any
    /// other value spawns nothing, and choice must be a valid index.
    /// </summary>
    public void SpawnCliff(int color, int choice)
    {
        if(color == 0)
        {
        GameObject pinkCliff = Instantiate(pinkCliffs[choice], new Vector3(0, 0, 0), transform.rotation, transform);

        pinkCliff.transform.localPosition = new Vector3(0, pinkY, 0);
        }

        else if(color == 1)
        {
        GameObject redCliff = Instantiate(redCliffs[choice], new Vector3(0, 0, 0), transform.rotation, transform);

        redCliff.transform.localPosition = new Vector3(0, redY, 0);   
        }

    }

    /// <summary>
    /// timeOfDay indexes lightings, so the array needs an entry for each time of day; the lighting
    /// is parented to the camera at local z 10.8, so it moves with the view.
    /// </summary>
    public void InstantiateLighting(int timeOfDay)
    {
        //Instantiate lighting
        GameObject lightingIns = Instantiate(lightings[timeOfDay], new Vector3(0, 0, 0), transform.rotation, cam2d.transform);

        if(lightingIns.GetComponent<Sky>() == null)
        {
            Debug.LogError("sky script not found");
        }

        if(bossLevel) lightingIns.GetComponent<Sky>().bossLevel = true;

        lightingIns.transform.localPosition = new Vector3(0, 0, 10.8f);
    }
}
