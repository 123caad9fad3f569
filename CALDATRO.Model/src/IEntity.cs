/*
 * Contract for entities exposing a read-only Enums.EntityType plus a settable ID, name and numeric
 * type ID.
 */
namespace CALDATRO.Model
{
    public interface IEntity
    {
        Enums.EntityType EntityType { get; }
        int EntityID { get; set; }
        string Name { get; set; }
        int EntityTypeID { get; set; }
    }
}
