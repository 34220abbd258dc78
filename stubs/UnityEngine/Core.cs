// A plain stand-in for Unity's core runtime (objects, components, transforms, the player loop,
// coroutines, time and input). It renders nothing and simulates no physics; the host program
// builds the scene in code and runs frames through StandIn.RunFrames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool isNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (isNull(a) || isNull(b)) return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !isNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Destroys at the end of the current frame, as Unity does.</summary>
		public static void Destroy(Object obj) {
			if (!isNull(obj) && !StandIn.pendingDestroy.Contains(obj)) StandIn.pendingDestroy.Add(obj);
		}

		internal virtual void destroyNow() { destroyed = true; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = StandIn.clone(source);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy) StandIn.awakeTree(copy);
			return original is GameObject ? copy : (Object)copy.GetComponent(original.GetType());
		}

		/// <summary>All live objects of the type on active GameObjects, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in StandIn.sceneObjects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool activeFlag = true;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			StandIn.sceneObjects.Add(this);
		}

		public bool activeSelf { get { return activeFlag; } }
		internal bool activeInHierarchy {
			get { return activeFlag && !destroyed && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		/// <summary>
		/// Deactivating stops coroutines but calls no OnDisable, unlike Unity, which calls
		/// OnDisable on the object's enabled scripts.
		/// </summary>
		public void SetActive(bool value) {
			if (activeFlag == value) return;
			activeFlag = value;
			if (value) { if (activeInHierarchy) StandIn.awakeTree(this); }
			else StandIn.stopCoroutinesInTree(this);
		}

		internal void SetActiveSilently(bool value) { activeFlag = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in required.types)
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			StandIn.fillSerializedFields(component, 0);
			components.Add(component);
			if (activeInHierarchy) StandIn.awake(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() {
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		/// <summary>Calls the named method on every enabled script of this active object.</summary>
		public void SendMessage(string methodName, object value = null) {
			// A message that no script handles is dropped silently, while Unity's SendMessage by
			// default logs an error when there is no receiver.
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) {
				if (c.destroyed || (c is Behaviour b && !b.enabled)) continue;
				MethodInfo method = StandIn.findMethod(c.GetType(), methodName);
				if (method != null) StandIn.invoke(c, method, value);
			}
		}

		/// <summary>
		/// Only an exact name is matched here; Unity's Find also accepts a path of names separated
		/// by "/".
		/// </summary>
		public static GameObject Find(string name) {
			return StandIn.sceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return StandIn.sceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return StandIn.sceneObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		internal override void destroyNow() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.destroyNow();
			foreach (Component c in components.ToArray()) c.destroyNow();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			destroyed = true;
			StandIn.sceneObjects.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		internal override void destroyNow() {
			destroyed = true;
			if (this is MonoBehaviour m) m.coroutines.Clear();
			if (!gameObject.destroyed) gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal float resumeAt;
		internal int resumeFrame;
		internal Coroutine waitingFor;
	}

	public class MonoBehaviour : Behaviour {
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started, awoken;

		public Coroutine StartCoroutine(IEnumerator routine) { return startCoroutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = StandIn.findMethod(GetType(), methodName);
			return startCoroutine((IEnumerator)StandIn.invoke(this, method, value, true), methodName);
		}

		Coroutine startCoroutine(IEnumerator routine, string methodName) {
			Coroutine coroutine = new Coroutine { routine = routine, methodName = methodName };
			// Starting a coroutine on an inactive object silently returns a finished coroutine,
			// while Unity logs an error and starts nothing.
			if (!gameObject.activeInHierarchy) { coroutine.done = true; return coroutine; }
			coroutines.Add(coroutine);
			StandIn.step(this, coroutine);
			return coroutine;
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToArray()) { c.done = true; coroutines.Remove(c); }
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}

		public static void print(object message) { Console.WriteLine(message); }
	}

	public class Transform : Component {
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		internal Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public void SetParent(Transform newParent) {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = worldPosition;
			rotation = worldRotation;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		internal Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

		internal Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 scale = lossyScale;
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point) {
			if (point != position) rotation = Quaternion.LookRotation(point - position);
		}

		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts exactly 0.02 s here; Unity's deltaTime in Update is the measured frame
		/// time.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		/// <summary>
		/// This is game time advanced by frames, not the real clock that Unity's
		/// realtimeSinceStartup reads.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		internal static int frameCount { get; set; }
	}

	/// <summary>Axes and buttons are set by the host through SetAxis and SetButton.</summary>
	public static class Input {
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static string[] joysticks = new string[0];

		/// <summary>
		/// An axis or button that was never set reads as 0 or false here, while Unity throws for a
		/// name not defined in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetButton(string buttonName) { return buttons.TryGetValue(buttonName, out bool v) && v; }
		public static string[] GetJoystickNames() { return joysticks; }
		public static void ResetInputAxes() { axes.Clear(); buttons.Clear(); }

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetButton(string buttonName, bool value) { buttons[buttonName] = value; }
		public static void SetJoystickNames(params string[] names) { joysticks = names; }
	}

	/// <summary>The stand-in's player loop: the host builds objects, then runs frames here.</summary>
	public static class StandIn {
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		public static List<Exception> errors = new List<Exception>();
		public static event Action OnReset;

		public static void Reset() {
			foreach (GameObject go in sceneObjects.ToArray()) go.destroyNow();
			sceneObjects.Clear();
			pendingDestroy.Clear();
			errors.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Input.ResetInputAxes();
			Input.SetJoystickNames();
			StandInStatics.Reset();
			OnReset?.Invoke();
		}

		/// <summary>Keeps a GameObject out of the scene, to be copied by Instantiate like a prefab.</summary>
		public static GameObject AsPrefab(GameObject go) { go.isPrefab = true; sceneObjects.Remove(go); return go; }

		public static void RunFrames(int frames) {
			for (int i = 0; i < frames; i++) frame();
		}

		static IEnumerable<MonoBehaviour> live() {
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && !m.destroyed && m.enabled && go.activeInHierarchy) yield return m;
			}
		}

		static void frame() {
			destroyPending();
			foreach (MonoBehaviour m in live().ToArray()) start(m);
			// FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
			// per frame, depending on elapsed time.
			foreach (MonoBehaviour m in live().ToArray()) if (m.started) call(m, "FixedUpdate");
			foreach (MonoBehaviour m in live().ToArray()) if (m.started) call(m, "Update");
			foreach (GameObject go in sceneObjects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && !m.destroyed && go.activeInHierarchy)
						foreach (Coroutine co in m.coroutines.ToArray()) if (!co.done && ready(co)) step(m, co);
			foreach (MonoBehaviour m in live().ToArray()) if (m.started) call(m, "LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour m in live().ToArray()) if (m.started) call(m, "OnGUI");
			destroyPending();
			Time.frameCount++;
			Time.time += Time.fixedDeltaTime;
		}

		static void destroyPending() {
			Object[] pending = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in pending) o.destroyNow();
		}

		static bool ready(Coroutine co) {
			if (co.waitingFor != null) return co.waitingFor.done;
			return Time.frameCount >= co.resumeFrame && Time.time >= co.resumeAt - 0.0001f;
		}

		internal static void step(MonoBehaviour owner, Coroutine co) {
			co.waitingFor = null;
			bool more;
			try { more = co.routine != null && co.routine.MoveNext(); }
			catch (Exception e) { report(e); more = false; }
			if (!more) { co.done = true; owner.coroutines.Remove(co); return; }
			object current = co.routine.Current;
			co.resumeFrame = Time.frameCount + 1;
			co.resumeAt = 0;
			if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
			else if (current is Coroutine inner) co.waitingFor = inner;
			else if (current is IEnumerator nested) co.waitingFor = owner.StartCoroutine(nested);
		}

		static void start(MonoBehaviour m) {
			if (m.started) return;
			m.started = true;
			call(m, "Start");
		}

		internal static void awake(Component c) {
			if (c is MonoBehaviour m && !m.awoken) {
				m.awoken = true;
				call(m, "Awake");
				// OnEnable runs here even for a script disabled before its object became active,
				// and only once per script, since awoken is never cleared. Unity calls OnEnable
				// only on enabled scripts and again on each re-activation.
				call(m, "OnEnable");
			}
		}

		internal static void awakeTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) awake(c);
			foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) awakeTree(child.gameObject);
		}

		internal static void stopCoroutinesInTree(GameObject go) {
			foreach (Component c in go.components) if (c is MonoBehaviour m) m.StopAllCoroutines();
			foreach (Transform child in go.transform.children) stopCoroutinesInTree(child.gameObject);
		}

		static void call(MonoBehaviour m, string message) {
			MethodInfo method = findMethod(m.GetType(), message);
			if (method != null && method.GetParameters().Length == 0) invoke(m, method, null);
		}

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo findMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod);
			return methods[(type, name)] = found;
		}

		internal static object invoke(object target, MethodInfo method, object value, bool rethrow = false) {
			try {
				return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				if (rethrow) throw e.InnerException;
				report(e.InnerException);
				return null;
			}
		}

		static void report(Exception e) {
			errors.Add(e);
			Console.Error.WriteLine(e);
		}

		/// <summary>Fills null serialized fields as Unity's serializer would: [Serializable] classes, arrays, lists, strings.</summary>
		internal static void fillSerializedFields(object target, int depth) {
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					object value = f.GetValue(target);
					Type ft = f.FieldType;
					if (value == null) {
						if (ft == typeof(string)) value = "";
						else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
						else if (serializableClass(ft)) value = Activator.CreateInstance(ft, true);
						else continue;
						f.SetValue(target, value);
					}
					if (serializableClass(ft)) fillSerializedFields(value, depth + 1);
				}
			}
		}

		static bool serializableClass(Type t) {
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& t.IsSerializable && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		/// <summary>Copies a GameObject with its components (fields copied) and children, as Instantiate does.</summary>
		internal static GameObject clone(GameObject source) {
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = cloneTree(source, null, map);
			foreach (object o in map.Values) if (o is Component c && !(c is Transform)) remap(c, map);
			copy.name = source.name + "(Clone)";
			return copy;
		}

		static GameObject cloneTree(GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)memberwiseClone.Invoke(c, null);
				cc.gameObject = copy;
				if (cc is MonoBehaviour m) { m.coroutines = new List<Coroutine>(); m.started = false; m.awoken = false; }
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) cloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static void remap(object target, Dictionary<object, object> map) {
			for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.FieldType == typeof(List<Coroutine>)) continue;
					f.SetValue(target, copyValue(f.GetValue(target), map, 0));
				}
		}

		static object copyValue(object value, Dictionary<object, object> map, int depth) {
			if (value == null || depth > 7) return value;
			if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(copyValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(copyValue(item, map, depth + 1));
				return list;
			}
			if (serializableClass(t)) {
				object copy = memberwiseClone.Invoke(value, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, copyValue(f.GetValue(copy), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
