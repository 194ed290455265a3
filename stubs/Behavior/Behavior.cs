// Stand-in for the Unity Behavior package (Unity.Behavior) and the attribute it takes from Unity.Properties.
// The graph asset is not written: the agent runs the nodes that the host hands it as a looping sequence,
// binding each node's BlackboardVariable fields to its own variables by name, without regard to case.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Behavior
{
    [Serializable]
    public abstract class Node
    {
        public enum Status { Uninitialized, Running, Success, Failure }

        protected virtual Status OnStart() => Status.Running;
        protected virtual Status OnUpdate() => Status.Success;
        protected virtual void OnEnd() { }

        internal Status Start() => OnStart();
        internal Status Update() => OnUpdate();
        internal void End() => OnEnd();
    }

    [Serializable]
    public abstract class Action : Node { }

    [Serializable]
    public abstract class BlackboardVariable
    {
        public string Name;
    }

    [Serializable]
    public class BlackboardVariable<T> : BlackboardVariable
    {
        public T Value;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NodeDescriptionAttribute : Attribute
    {
        /// <summary>
        /// The package keeps these arguments on the attribute; this stub discards all of them.
        /// </summary>
        public NodeDescriptionAttribute(string name = "", string description = "", string story = "", string category = "",
            string id = "") { }
    }

    public class BehaviorGraphAgent : MonoBehaviour
    {
        /// <summary>The graph's nodes, handed in by the host; run in order, then again from the first.</summary>
        public List<Action> Nodes = new List<Action>();
        [SerializeField] private List<BlackboardVariable> _variables = new List<BlackboardVariable>();
        private int _current;
        private bool _running;

        /// <summary>What the last node's OnStart or OnUpdate returned.</summary>
        public Node.Status LastStatus { get; private set; }

        private BlackboardVariable Find(string name) =>
            _variables.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// In the package, a name missing from the blackboard makes this return false. This stub
        /// adds the variable, replacing one of another type, and always returns true.
        /// </summary>
        public bool SetVariableValue<TValue>(string variableName, TValue value)
        {
            if (!(Find(variableName) is BlackboardVariable<TValue> variable))
            {
                _variables.Remove(Find(variableName));
                _variables.Add(variable = new BlackboardVariable<TValue> { Name = variableName });
            }
            variable.Value = value;
            return true;
        }

        public bool GetVariable<TValue>(string variableName, out BlackboardVariable<TValue> variable)
        {
            variable = Find(variableName) as BlackboardVariable<TValue>;
            return variable != null;
        }

        private void Update()
        {
            if (Nodes.Count == 0) return;
            var node = Nodes[_current];
            Node.Status status;
            if (_running) status = node.Update();
            else
            {
                Bind(node);
                _running = true;
                status = node.Start();
            }
            LastStatus = status;
            if (status == Node.Status.Running) return;
            node.End();
            _running = false;
            _current = (_current + 1) % Nodes.Count;
        }

        private void Bind(Node node)
        {
            SetVariableValue("Self", gameObject);
            for (var t = node.GetType(); t != null; t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(f => typeof(BlackboardVariable).IsAssignableFrom(f.FieldType)))
                {
                    var variable = Find(field.Name);
                    if (variable == null)
                    {
                        variable = (BlackboardVariable)Activator.CreateInstance(field.FieldType);
                        variable.Name = field.Name;
                        _variables.Add(variable);
                    }
                    if (field.FieldType.IsInstanceOfType(variable)) field.SetValue(node, variable);
                }
        }
    }
}

namespace Unity.Properties
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratePropertyBagAttribute : Attribute { }
}
