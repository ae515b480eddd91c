// The host-facing part of the stand-in (not Unity API): what Unity's player does around the
// scripts. It registers and loads scenes, runs frames, and feeds keys, the pointer and UI input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        internal static bool quitRequested;
        internal static event Action<float> OnFrame;
        static Component pressed;

        public static bool QuitRequested { get { return quitRequested; } }

        /// <summary>Starts afresh: PlayerPrefs from the given folder, Random from the seed, time at 0.</summary>
        public static void Start(string prefsFolder, int seed, int screenWidth = 1280, int screenHeight = 720)
        {
            Engine.Clear();
            PlayerPrefs.folder = prefsFolder;
            PlayerPrefs.Reload();
            Random.InitState(seed);
            Time.Reset();
            Input.Reset();
            Screen.width = screenWidth;
            Screen.height = screenHeight;
            quitRequested = false;
            pressed = null;
            Heyzap.PretendAd.ResetAll();
            Facebook.Unity.FB.Reset();
        }

        public static void RegisterScene(string name, Action build) { SceneManagement.SceneManager.Register(name, build); }
        public static void LoadScene(string name) { SceneManagement.SceneManager.LoadNow(name); }

        /// <summary>Objects made while this runs are a prefab: kept under an inactive root so they never run.</summary>
        public static GameObject PrefabRoot()
        {
            var root = new GameObject("Prefabs");
            root.SetActive(false);
            return root;
        }

        public static void Frame() { Step(null); }

        /// <summary>
        /// A frame in whose Update the given UI input is delivered, as Unity's EventSystem does; says
        /// whether it did anything. A handler's exception is logged and the frame goes on.
        /// </summary>
        public static bool Frame(Func<bool> input)
        {
            bool done = false;
            Step(() =>
            {
                try { done = input(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
            });
            return done;
        }

        static void Step(Action input)
        {
            Engine.Frame(FrameTime, input);
            if (OnFrame != null) OnFrame(FrameTime);
        }

        /// <summary>Ends the player as Unity does on quit: every object is disabled and destroyed.</summary>
        public static void Quit() { Engine.Clear(); }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n && !quitRequested; i++) Frame();
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = Engine.roots.FirstOrDefault(r => !r.isAsset && r.name == parts[0]);
            if (root == null || parts.Length == 1) return root;
            Transform t = root.transform.Find(parts[1]);
            return t == null ? null : t.gameObject;
        }

        public static IEnumerable<GameObject> Objects { get { return Engine.All(); } }
        public static IEnumerable<AudioClip> PlayingSounds(AudioSource source) { return source.Playing; }

        public static void KeyDown(KeyCode key) { Input.QueueKey(key, true); }
        public static void KeyUp(KeyCode key) { Input.QueueKey(key, false); }
        public static void Touch(Vector2 position) { Input.QueuePointer(position, true); }
        public static void Drag(Vector2 position)
        {
            Input.QueuePointer(position, null);
            var joystick = pressed as UIJoystick;
            if (joystick) joystick.Drag(position);
        }
        public static void Lift(Vector2 position)
        {
            Input.QueuePointer(position, false);
            if (pressed) Release(pressed.gameObject);
        }

        /// <summary>A click on an active, interactable Button, Toggle or EventTrigger.</summary>
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var trigger = go.GetComponent<EventTrigger>();
            bool done = false;
            if (button && button.IsInteractable()) { button.Press(); done = true; }
            if (toggle && toggle.IsInteractable()) { toggle.Press(); done = true; }
            if (trigger && trigger.isActiveAndEnabled)
            {
                var data = new PointerEventData();
                trigger.Raise(EventTriggerType.PointerDown, data);
                trigger.Raise(EventTriggerType.PointerUp, data);
                trigger.Raise(EventTriggerType.PointerClick, data);
                done = true;
            }
            return done;
        }

        /// <summary>Pointer down on an EventTrigger or UIJoystick, at the element's place on the screen.</summary>
        public static bool Hold(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            Vector2 at = go.transform.position;
            var joystick = go.GetComponent<UIJoystick>();
            var trigger = go.GetComponent<EventTrigger>();
            if (joystick) { pressed = joystick; Input.QueuePointer(at, true); joystick.PointerDown(at); return true; }
            if (trigger && trigger.isActiveAndEnabled) { pressed = trigger; trigger.Raise(EventTriggerType.PointerDown, new PointerEventData { position = at }); return true; }
            return false;
        }

        public static bool Release(GameObject go)
        {
            if (go == null) return false;
            var joystick = go.GetComponent<UIJoystick>();
            var trigger = go.GetComponent<EventTrigger>();
            if (pressed != null && pressed.gameObject == go) pressed = null;
            if (joystick) { Input.QueuePointer(Input.mousePosition, false); joystick.PointerUp(); return true; }
            if (trigger) { trigger.Raise(EventTriggerType.PointerUp, new PointerEventData()); return true; }
            return false;
        }

        /// <summary>Types into an InputField and ends the edit, as a player closing the keyboard.</summary>
        public static bool Type(GameObject go, string text)
        {
            var field = go == null ? null : go.GetComponent<InputField>();
            if (!field || !field.IsInteractable()) return false;
            field.Edit(text);
            return true;
        }

        public static bool Slide(GameObject go, float value)
        {
            var slider = go == null ? null : go.GetComponent<Slider>();
            if (!slider || !slider.IsInteractable()) return false;
            slider.value = value;
            return true;
        }

        /// <summary>Calls a component's [ContextMenu] action by its name, as Unity's editor does.</summary>
        public static bool ContextMenuAction(GameObject go, string item)
        {
            if (go == null) return false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
                foreach (var m in b.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    var menu = (ContextMenu)Attribute.GetCustomAttribute(m, typeof(ContextMenu));
                    if (menu != null && (menu.menuItem == item || m.Name == item)) { m.Invoke(b, null); return true; }
                }
            return false;
        }
    }
}
