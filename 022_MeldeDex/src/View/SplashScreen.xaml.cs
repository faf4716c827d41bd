namespace MeldeDex.View
{
    /// <summary>
    /// The splash screen shown while the program starts.
    /// </summary>
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops the progress animation.
        /// </summary>
        public void Stop()
        {
            Progress.IsIndeterminate = false;
        }
    }
}
