namespace Pritebex.Remoting {
    /// <summary>
    /// Marks a legacy command; it is sent as its JSON form.
    /// </summary>
    public interface IFolksyCommand {
    }
}
