/*
 * Plain holder for one swipe: entry direction, card number, controller serial as text and an
 * invalid-card flag, each property reading and writing its backing field with no checks. It is a
 * separate type from Entity.SwipeRecord, which the processors build.
 */
namespace SYNEVAN.Labor.MachineDoor
{
    /// <summary>
    /// 描述一条刷卡记录
    /// </summary>
    public class SwipeRecord
    {
        // Fields
        private bool _IsEnterIn;
        private uint _CardID;
        private string _ControllerSN;
        private bool _IsInvalidCard;

        // Properties
        public bool IsEnterIn
        {
            get => _IsEnterIn;
            set => _IsEnterIn = value;
        }

        public uint CardID
        {
            get => _CardID;
            set => _CardID = value;
        }

        public string ControllerSN
        {
            get => _ControllerSN;
            set => _ControllerSN = value;
        }

        public bool IsInvalidCard
        {
            get => _IsInvalidCard;
            set => _IsInvalidCard = value;
        }
    }
}
