namespace Pritebex.Remoting {
    /// <summary>
    /// Handles a legacy event raised by a proxy.
    /// </summary>
    public delegate void FolksyEventHandler(object sender, IFolksyEvent e);
}
