// Plain stand-in for the game's own assembly, which is not served here: the two types that the plug-in
// uses, with only the fields that it reads and sets.
using UnityEngine;

public class Item : ScriptableObject
{
    public string itemName;
    public GameObject spawnPrefab;
}

public class TerminalNode : ScriptableObject
{
    public bool clearPreviousText;
    public string displayText;
}
