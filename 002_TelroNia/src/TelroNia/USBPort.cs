namespace TelroNia
{
    /// <summary>
    /// Port for a controller on USB (PCNATIV.SYS DEVICE other than 0). The USB link shows up as a
    /// virtual COM port, so it speaks as RS232CPort does.
    /// </summary>
    internal class USBPort : RS232CPort
    {
    }
}
