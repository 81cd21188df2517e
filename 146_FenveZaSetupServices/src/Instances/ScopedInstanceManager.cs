/*
 * A child manager with its own registrations that falls back to a parent: a single lookup tries
 * the local cache first, and a list lookup returns the local matches followed by the parent's.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.Setup.Services.Instances
{
    internal class ScopedInstanceManager : InstanceManager
    {
        private readonly InstanceManager _parent;

        internal ScopedInstanceManager(InstanceManager parent)
        {
            _parent = parent;
        }

        public override object GetInstance(Type type, string instanceName = "")
        {
            return base.GetInstance(type, instanceName) ?? _parent.GetInstance(type, instanceName);
        }

        public override IEnumerable<TInstance> GetInstances<TInstance>()
        {
            var list = new List<TInstance>(base.GetInstances<TInstance>());
            list.AddRange(_parent.GetInstances<TInstance>());
            return list;
        }        
    }
}
