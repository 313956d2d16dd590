namespace jalteza.Common.Models
{
    /// <summary>
    /// Marks a model class that repositories hand out and take back.
    /// </summary>
    public interface IModel
    {
    }
}
