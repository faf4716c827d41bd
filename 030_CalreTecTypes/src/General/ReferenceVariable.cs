/*
 * Exposes a value through a getter and setter given at construction. Reading or writing Value goes
 * straight to those delegates, and nothing is stored here.
 */
using System;

namespace CalreTec.Types.General
{
    public sealed class ReferenceVariable<T>
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;

        public T Value
        {
            get { return _getter(); }
            set { _setter(value); }
        }

        /// <summary>
        /// Neither delegate is checked here; a null one fails only when Value is read or set.
        /// </summary>
        public ReferenceVariable(Func<T> getter, Action<T> setter)
        {
            _getter = getter;
            _setter = setter;
        }
    }
}
