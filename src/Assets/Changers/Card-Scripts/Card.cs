/*
 * A card asset, created from the Create menu as "Card" with the default name "New Card". It holds
 * display text, an image, a qi cost, a class string and boost values, and it contains no logic
 * that applies them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Card", menuName = "Card")]
public class Card : ScriptableObject
{
    public string cardName;
    public string cardDescription;
    public Texture cardImage;
    public int qiCost;

    public string cardClass;

    [Header("Stat Boost")]
    public int damageBoost; 
    public int moveSpeedBoost;
    public int atkSpeedBoost;
    public int extraJumpBoost;
    public int penetrationBoost;
    public int bulletWidenBoost;
    public int headshotBoost;

    [Header("Weapon Activate")]
    public int shotgunPelletDamageBoost;
    public int sniperDamageBoost;
    /// <summary>
    /// This boost is a float, while every other boost is an int.
    /// </summary>
    public float tommygunBoost;

    [Header("Tricks")]
    public int umbrellaPower;
    public int wallHangTimeBoost;
}
