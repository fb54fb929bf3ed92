/// <summary>
/// Kinds of special item; drag targets list the kinds they accept.
/// </summary>
public enum SpecialItemType
{
    Magnet,
    Shredder,
    Sorter
}
