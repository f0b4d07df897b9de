using System;

namespace DirectConnect
{
    /// <summary>
    /// Names a state in which an event is handled; an event fired in any other state is dropped.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DCStateRegistrationAttribute : Attribute
    {
        public DCStateRegistrationAttribute(DCState state)
        {
            this.State = state;
        }

        public DCState State { get; private set; }
    }
}
