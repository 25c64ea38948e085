namespace UILibrary
{
    /// <summary>
    /// values used for the different modes of the game. these values are chosen in the wizard.
    /// </summary>
    public enum PlayGameModes
    {
        SinglePlayer,
        QuickMatch,
        HostGame,
        JoinGame,
        /// <summary>
        /// MAX follows the real modes and can serve as their count.
        /// </summary>
        MAX
    }
}
