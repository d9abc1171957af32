namespace Services.Managers
{
    public static class LibraryManager
    {
        /// <summary>
        /// Set once the program has registered its services.
        /// </summary>
        public static bool ServicesReady { get; set; }
    }
}
