namespace TorriNo.Utils
{
    /// <summary>
    /// A hot key made of one modifier key pressed twice.
    /// </summary>
    public enum SpecialHotKeyType
    {
        SHIFTx2,
        CTRLx2,
        ALTx2
    }
}
