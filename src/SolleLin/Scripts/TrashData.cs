/*
 * ScriptableObject asset for one trash type: its icon, localized title and internal name.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "TrashData", menuName = "💩 E-Waste/Trash Data", order = 0)]
public class TrashData : ScriptableObject
{
    public Sprite Icon;

    [Header("For Users")]
    public LocalizedString Title;
    public string InternalName = "boop";
}
