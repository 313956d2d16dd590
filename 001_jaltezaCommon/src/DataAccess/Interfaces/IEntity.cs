namespace jalteza.Common.DataAccess.Interfaces
{
    /// <summary>
    /// Marks a legacy entity class mapped to a table through the attributes of
    /// <see cref="jalteza.Common.DataAccess.Attributes"/>.
    /// </summary>
    public interface IEntity
    {
    }
}
