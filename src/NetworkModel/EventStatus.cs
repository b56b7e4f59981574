namespace NetworkModel
{
    /// <summary>
    /// Values of an event info's eventStatus. As for the other events, 0 means the event is not
    /// being held (it has ended).
    /// </summary>
    public static class EventStatus
    {
        public const long END = 0;  // 終了
    }
}
