/*
 * Level settings stored as ScriptableObject assets. Each asset holds a level's index and subindex,
 * its mode and difficulty, whether it shows a color bar, a time limit, which massinha colors,
 * power-downs and power-ups it enables, and a saved score. The three structs above are plain sets
 * of boolean flags that are embedded in it.
 */
using System;
using UnityEngine;

[Serializable]
public struct Massinhas
{
    public bool branco;
    public bool amarelo;
    public bool verde;
    public bool vermelho;
    public bool rosa;
}

[Serializable]
public struct PowerDowns
{
    public bool bomba;
    public bool pocao;
}

[Serializable]
public struct PowerUps
{
    public bool relogio;
    public bool balde;
}

[CreateAssetMenu(fileName = "GameLevelData", menuName = "LanleNia/GameLevel", order = 3)]
public class GameLevelData : ScriptableObject
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so these numbers must stay fixed for
    /// existing assets to keep their meaning.
    /// </summary>
    public enum Difficulty
    {
        Iniciante = 0,
        Intermediario = 1,
    }

    public enum GameMode
    {
        Infinite = 0,
        Objective = 1,
        Special = 2,
    }

    public string name;

    public int index;
    public int subindex;
    public GameMode mode;
    public Difficulty difficulty;
    public bool hasColorBar;
    public float timeLimit;
    public Massinhas massinhaColors;
    public PowerDowns availablePDowns;
    public PowerUps availablePUps;

    public int SavedScore;

}
