namespace PrideNor
{
    /// <summary>
    /// How to send the message to provide certain guarantees of delivery and/or order
    /// </summary>
    public enum NetDeliveryMethod
    {
        /// <summary>
        /// Message will be delivered unreliably. Message may arrive out of order, or not at all.
        /// </summary>
        Unreliable = 0,

        /// <summary>
        /// Message will be delivered unreliably but in sequence (same as using UDP). If there is a
        /// newer message of this type already sent or received, this message will be dropped.
        /// </summary>
        UnreliableSequenced = 1,

        /// <summary>
        /// Message will be delivered reliably, but not necessary in order.
        /// </summary>
        ReliableUnordered = 2,

        /// <summary>
        /// Message will be delivered reliably, and in order.
        /// </summary>
        ReliableOrdered = 3,
    }
}
