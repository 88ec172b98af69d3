/*
 * Saved-game snapshot: cell colors by name, score, moves, time, game-over flag and spawn random
 * state. Serializing stamps the current Version into DataVersion, so IsValid rejects instances
 * never serialized or written under another version.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class HexData
{
    public string CellName;
    public int CellColor;
}

public class GameModel : ScriptableObject, ISerializationCallbackReceiver
{
    public const int Version = 1;

    public int DataVersion = -1;
    public bool IsGameOver = false;
    public List<HexData> HexList = new List<HexData>();
    public int Score;
    public int Move;
    public float GameTime;
    public SpawnStrategy.State RandomState;

    public bool IsValid()
    {
        return Version == DataVersion;
    }

    public void OnBeforeSerialize()
    {
        DataVersion = Version;
    }

    public void OnAfterDeserialize()
    {
    }
}
