/*
 * Declares COM-interop types for an access-control event source. The delegate's handler receives
 * one event's timestamp fields, door status, card number, door, reader and card details, and
 * reports back through the out flags Ack and OpenDoor. The enum lists controller door layouts.
 */
using System.Runtime.InteropServices;

namespace AccessTcp{
 
    #region Delegates

    [TypeIdentifier("bd1fdb16-da90-4da5-8e4d-4ff8db3c3d92", "AccessTcp.ITCPAcsEvents_OnEventEventHandler")]
    public delegate void ITCPAcsEvents_OnEventEventHandler([In()] byte EType, [In()] byte second, [In()] byte minute, [In()] byte hour, [In()] byte day, [In()] byte Month, [In()] int Year, [In()] byte DoorStatus, [In()] byte Ver, [In()] byte FuntionByte, [In()] bool Online, [In()] byte CardsofPackage, [In()] long CardNo, [In()] byte Door, [In()] byte EventType, [In()] int CardIndex, [In()] byte CardStatus, [In()] byte Reader, out bool Ack, out bool OpenDoor);

    #endregion

    #region Enumerators

    [System.Runtime.InteropServices.GuidAttribute("CC395B33-7404-448B-B40A-D8A9BEEF5483")]
    [TypeIdentifier("bd1fdb16-da90-4da5-8e4d-4ff8db3c3d92", "AccessTcp.TControlType")]
    public enum TControlType
    {

        OneDoor = 0,

        TwoDoor = 1,

        fourDoor = 2,

        ElevatorDoor = 3,

    }

    #endregion

}
