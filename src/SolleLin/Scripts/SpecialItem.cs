/*
 * ScriptableObject asset describing a special item: its type, icon and outline sprites, spawned
 * prefab, localized title and description, and internal name.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialItem", menuName = "💩 E-Waste/Special Item", order = 0)]
public class SpecialItem : ScriptableObject
{
    public SpecialItemType ItemType;
    public Sprite Icon;
    public Sprite IconOutline;
    public GameObject Prefab;
    [Header("For Users")]
    public LocalizedString Title;
    public LocalizedString Description;
    public string InternalName = "boop";
}
