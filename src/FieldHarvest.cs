/// <summary>
/// The harvest field (strawberry, banana, grape, fish, mushroom): workers harvesting in the
/// current area are added here.
/// </summary>
public class FieldHarvest : Field
{
}
