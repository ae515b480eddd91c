// Replacements for small assets: TOD_Time (a day clock that reports day and night),
// UIJoystick (a pointer dragged from its centre gives a direction), UIProgressBar (a fill 0..1)
// and ThunderAndLightningScript (a lightning strike with its sound).
using System;
using UnityEngine;

public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes = 2f;
    public float Hour = 12f;
    public float SunriseHour = 6f, SunsetHour = 18f;
    public Action<bool> OnPlayBackgroundSound;
    bool wasNight;

    public bool IsNight { get { return Hour < SunriseHour || Hour >= SunsetHour; } }

    void Start() { wasNight = IsNight; }

    void Update()
    {
        if (DayLengthInMinutes <= 0f) return;
        Hour = (Hour + Time.deltaTime * 24f / (DayLengthInMinutes * 60f)) % 24f;
        if (IsNight == wasNight) return;
        wasNight = IsNight;
        if (OnPlayBackgroundSound != null) OnPlayBackgroundSound(wasNight);
    }
}

public class UIJoystick : MonoBehaviour
{
    public float radius = 100f;
    public event Action<Vector2> OnJoystickStart, OnJoystickMove, OnJoystickEnd;
    Vector2 centre, direction;
    bool isHeld;

    // While held, the direction is reported every frame, as a finger on the stick does.
    void Update() { if (isHeld && OnJoystickMove != null) OnJoystickMove(direction); }

    internal Vector2 Direction(Vector2 pointer)
    {
        Vector2 d = (pointer - centre) / radius;
        return d.magnitude > 1f ? d.normalized : d;
    }

    public void PointerDown(Vector2 pointer)
    {
        centre = pointer;
        direction = Vector2.zero;
        isHeld = true;
        if (OnJoystickStart != null) OnJoystickStart(direction);
    }

    public void Drag(Vector2 pointer)
    {
        direction = Direction(pointer);
        if (OnJoystickMove != null) OnJoystickMove(direction);
    }

    public void PointerUp()
    {
        isHeld = false;
        direction = Vector2.zero;
        if (OnJoystickEnd != null) OnJoystickEnd(direction);
    }
}

namespace UnityEngine.UI
{
    public class UIProgressBar : MonoBehaviour
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}

namespace DigitalRuby.ThunderAndLightning
{
    public class ThunderAndLightningScript : MonoBehaviour
    {
        public int strikes { get; private set; }

        public void CallIntenseLightning()
        {
            strikes++;
            Debug.Log("Lightning strike");
            AudioSource source = GetComponent<AudioSource>();
            if (source != null && source.clip != null) source.PlayOneShot(source.clip);
        }
    }
}
