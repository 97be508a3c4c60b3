/// <summary>
/// Holds a pair of names, one for an inventory item and one for a world item, each settable.
/// </summary>
public struct InventoryItemInteraction
{
    readonly string _worldItemName;

    public InventoryItemInteraction(string inventoryItemName, string worldItemName) : this()
    {
        InventoryItemName = inventoryItemName;
        WorldItemName = worldItemName;
    }

    public string InventoryItemName { get; set; }
    public string WorldItemName { get; set; }
}
