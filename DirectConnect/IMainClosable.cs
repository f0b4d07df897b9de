namespace DirectConnect
{
    /// <summary>
    /// The application as the exit command sees it.
    /// </summary>
    public interface IMainClosable
    {
        void TryCloseApplication();
    }
}
