namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// An enum holding the possible places for Hittest Result at the Scollbar Area 
    /// </summary>
    public enum SCROLLBARHITCONSTANT
    {
        /// <summary>
        /// No hit on the thumb
        /// </summary>
        SBHIT_NONE = 0x0000,
        /// <summary>
        /// Clicked on thumb's left arrow
        /// </summary>
        SBHIT_THUMBLEFT = 0x0001,
        /// <summary>
        /// Clicked on thumb's middle
        /// </summary>
        SBHIT_THUMBMIDDLE = 0x0002,
        /// <summary>
        /// Clicked on thumb's right arrow
        /// </summary>
        SBHIT_THUMBRIGHT = 0x0004,
    }
}
