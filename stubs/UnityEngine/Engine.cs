// Stand-in for the Unity player loop, driven by its host: frames, mouse input, contacts, prefabs and the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator steps, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        /// <summary>
        /// Each frame is exactly one fixed step. FixedUpdate runs once if timeScale is above zero,
        /// then Update, and deltaTime is fixedDeltaTime times timeScale. Unity instead measures
        /// real frame time and may run several FixedUpdates, or none, per frame.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (Time.timeScale > 0)
            {
                Tick("FixedUpdate");
            }
            Tick("Update");
            foreach (var routine in routines.ToList())
            {
                if (routine.owner.destroyed || Time.time >= routine.until)
                {
                    routines.Remove(routine);
                    if (!routine.owner.destroyed)
                    {
                        Resume(routine.owner, routine.steps);
                    }
                }
            }
            foreach (var obj in doomed.ToList())
            {
                if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
                else if (obj is GameObject gameObject && !gameObject.destroyed)
                {
                    gameObject.transform.SetParent(null);
                    roots.Remove(gameObject);
                    foreach (var part in Tree(gameObject).SelectMany(g => g.components.Append<Object>(g)))
                    {
                        part.destroyed = true;
                    }
                }
            }
            doomed.Clear();
            Input.down = Input.up = false;
        }

        public static void Press(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.down = true;
        }

        public static void Move(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
        }

        public static void Release(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.up = true;
        }

        /// <summary>
        /// Contacts happen only when the host calls this; nothing here detects overlap as Unity's
        /// physics does. The collider's enabled flag is not checked, so a disabled collider still
        /// gets the message.
        /// </summary>
        public static void Contact(GameObject a, GameObject b)
        {
            Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
            bool trigger = colliderA.isTrigger || colliderB.isTrigger;
            Send(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? colliderB : new Collision { collider = colliderB });
            Send(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? colliderA : new Collision { collider = colliderA });
        }

        public static void Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
        }

        public static void Clear()
        {
            roots.Clear();
            doomed.Clear();
            routines.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Input.down = Input.up = false;
        }

        internal static IEnumerable<GameObject> All()
        {
            return roots.ToList().SelectMany(Tree);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            return root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)).Prepend(root);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator steps)
        {
            if (steps.MoveNext())
            {
                routines.Add((owner, steps, Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        static void Tick(string message)
        {
            foreach (var behaviour in Object.FindObjectsOfType<Behaviour>())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                    Call(behaviour, message);
                }
            }
        }

        static void Send(GameObject gameObject, string message, object argument)
        {
            foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                if (behaviour.enabled && gameObject.activeInHierarchy)
                {
                    Call(behaviour, message, argument);
                }
            }
        }

        internal static void Call(Behaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
