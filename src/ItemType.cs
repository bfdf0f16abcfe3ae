/// <summary>
/// Lists the item kinds Food, Meds and Wood, plus None.
/// </summary>
public enum ItemType
{
    None,
    Food,
    Meds,
    Wood
}
