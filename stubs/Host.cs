// The host's side of the stand-in engine, not Unity's API: the host registers scene 0's builder,
// names the PlayerPrefs file, presses the mouse button and steps frames. Inside, the player loop:
// Awake, Start and Update found by name, coroutines on scaled time, sphere triggers, Instantiate
// and Destroy, and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int frame;
        internal static bool mouseDown, loadPending;

        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Action buildScene0;
        static double clock;
        static bool pressed;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int frame;
        }

        /// <summary>Starts a fresh world whose scene 0 the builder makes; SceneManager.LoadScene(0) loads it.</summary>
        public static void Register(Action buildScene0)
        {
            RemoveRoots(o => true);
            routines.Clear();
            touching.Clear();
            Host.buildScene0 = buildScene0;
            frame = 0;
            clock = 0;
            Time.timeScale = 1;
            mouseDown = loadPending = pressed = false;
        }

        public static void PlayerPrefsFile(string path) => PlayerPrefs.Open(path);

        /// <summary>The mouse button is down through the next frame.</summary>
        public static void Press() => pressed = true;

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            mouseDown = pressed;
            pressed = false;

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.createdFrame < frame && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Collide();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Live(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!Live(r.owner) || (r.frame < frame && clock >= r.resumeAt && !Advance(r)))
                {
                    routines.Remove(r);
                }
            }

            if (loadPending)
            {
                loadPending = false;
                RemoveRoots(o => !o.kept);
                buildScene0();
            }
        }

        static bool Live(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        /// <summary>As in Unity, an exception that a script throws is logged and the frame goes on.</summary>
        static bool Logged(Func<bool> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }
        }

        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Logged(() =>
            {
                method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                return true;
            });
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            if (Advance(r))
            {
                routines.Add(r);
            }
        }

        /// <summary>Runs up to the next yield: WaitForSeconds resumes on scaled time, null the next frame.</summary>
        static bool Advance(Routine r)
        {
            if (!Logged(r.steps.MoveNext))
            {
                return false;
            }
            r.frame = frame;
            r.resumeAt = r.steps.Current is WaitForSeconds wait ? clock + wait.seconds : 0;
            return true;
        }

        /// <summary>OnTriggerEnter on both objects when two enabled colliders begin to overlap.</summary>
        static void Collide()
        {
            // Unlike Unity, which sends OnTriggerEnter only when one collider is a trigger and a
            // Rigidbody takes part, this stub sends it for any two enabled colliders on active
            // objects that begin to overlap.
            Collider[] live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    // Each collider is a sphere of its radius about its transform position; the
                    // mesh and the scale play no part, unlike a Unity MeshCollider.
                    if ((live[i].transform.position - live[j].transform.position).magnitude < live[i].radius + live[j].radius)
                    {
                        now.Add((live[i], live[j]));
                    }
                }
            }
            (Collider, Collider)[] entered = now.Except(touching).ToArray();
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Trigger(a, b);
                Trigger(b, a);
            }
        }

        static void Trigger(Collider self, Collider other)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b)
                {
                    Call(b, "OnTriggerEnter", other);
                }
            }
        }

        /// <summary>Awake on each behaviour not yet woken whose object is active in hierarchy.</summary>
        internal static void Wake(GameObject o)
        {
            if (!o.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        static void RemoveRoots(Func<GameObject, bool> which)
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && which(o)).ToArray())
            {
                Remove(o);
            }
        }

        /// <summary>The object and its children leave the scene at once.</summary>
        internal static void Remove(GameObject o)
        {
            // Removal happens at once, where Unity's Destroy takes effect after the current Update
            // loop; a removed object tests false straight away.
            o.destroyed = true;
            foreach (Component c in o.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
            o.transform.parent = null;
            objects.Remove(o);
            behaviours.RemoveAll(b => b.gameObject == o);
        }

        /// <summary>
        /// Clones the hierarchy with active states and local transforms; public fields are copied as
        /// Unity's serializer does: references inside the hierarchy point at the clones, lists are new.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, parent, clones);
            foreach ((Object from, Object to) in clones.Where(c => c.Key is Component))
            {
                // Only public instance fields are copied; Unity's serializer also copies private
                // fields marked SerializeField.
                foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(to, Serialize(field.GetValue(from), field.FieldType, clones));
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            // The clone keeps the original name, where Unity's Instantiate adds (Clone) to the
            // name of the copied root.
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            clones[original] = copy;
            clones[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component cloned = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cloned);
                clones[c] = cloned;
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, clones);
            }
            return copy;
        }

        static object Serialize(object value, Type type, Dictionary<Object, Object> clones)
        {
            if (value is Object o)
            {
                return clones.GetValueOrDefault(o, o);
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value ?? new object[0])
                {
                    list.Add(Serialize(item, null, clones));
                }
                return list;
            }
            return value;
        }
    }
}
