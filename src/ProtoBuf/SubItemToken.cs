namespace ProtoBuf {
    /// <summary>Opaque token used to track recursion of sub-objects</summary>
    public struct SubItemToken
    {
        /// <summary>
        /// Internal, so outside code can hold and pass the token but not read it.
        /// </summary>
        internal readonly int value;
        internal SubItemToken(int value) { this.value = value; }

    }
}
