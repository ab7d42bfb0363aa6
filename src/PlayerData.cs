/*
 * An asset that pairs a player's SKU assets with stored volume levels for sound effects and
 * background music.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerData", menuName = "LanleNia/Player", order = 2)]
public class PlayerData : ScriptableObject
{
    public SKUData[] playerSKUs;
    public SoundPreferences playerSound;
}

[System.Serializable]
public struct SoundPreferences
{
    public float sfxSound;
    public float bmgSound;
}
