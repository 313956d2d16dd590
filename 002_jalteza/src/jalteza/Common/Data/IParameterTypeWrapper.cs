namespace jalteza.Common.Data
{
    /// <summary>
    /// A parameter value that carries its own SQL type (see <see cref="ExplicitParameter"/> and
    /// <see cref="ImplicitParameter"/>).
    /// </summary>
    public interface IParameterTypeWrapper
    {
    }
}
