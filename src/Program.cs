namespace MyOwnGraphicEngine
{
    /// <summary>starts our graphic engine</summary>
    static class Program
    {
        /// <summary>the main entry point, runs our graphic engine until its window is closed</summary>
        [System.STAThread]
        static void Main()
        {
            GraphicEngineForm.TestOurOwnGraphicEngine();
        }
    }
}
