/*
 * Keeps one instantiation state per singleton type in a synchronized hashtable; setting a state
 * again for a type replaces the earlier one.
 */
using System;
using System.Collections;

namespace Torrimex.Navsuite.SingletonManagement
{
    public enum InstantiationState
    {
        Instantiating,
        Instantiated,
        Disposing
    }

    public static class SingletonRegistry
    {
        private static Hashtable _States = Hashtable.Synchronized(new Hashtable());

        public static void SetInstantiationState(Type singletonType, InstantiationState state)
        {
            _States[singletonType] = state;
        }
    }
}
