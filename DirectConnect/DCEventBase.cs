namespace DirectConnect
{
    /// <summary>
    /// An event of the state machine; the context sets itself before it enters the event.
    /// </summary>
    public abstract class DCEventBase
    {
        public IDCContext Context { get; internal set; }

        internal abstract void Enter(object payload);
    }

    /// <summary>
    /// An event whose payload is of type T.
    /// </summary>
    public abstract class DCEventBase<T> : DCEventBase
    {
        internal override void Enter(object payload)
        {
            OnEnter((T)payload);
        }

        public abstract void OnEnter(T payload);
    }
}
