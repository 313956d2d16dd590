namespace jalteza.Common.Data.Interfaces
{
    /// <summary>
    /// Marks a data entity, a class mapped to a table by its attributes.
    /// </summary>
    public interface IEntity
    {
    }
}
