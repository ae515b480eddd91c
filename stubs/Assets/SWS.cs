// Replacement for the Simple Waypoint System asset: a PathManager holds waypoints, and splineMove
// moves its object along them at its speed (pause, resume, stop), then comes to rest at the end.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        public Vector3[] GetPathPoints()
        {
            IEnumerable<Transform> points = waypoints.Length > 0 ? waypoints : (IEnumerable<Transform>)transform.children;
            return points.Select(t => t.position).ToArray();
        }
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5f;
        public Tweener tween;

        public void StartMove()
        {
            Stop();
            if (pathContainer == null) return;
            Vector3[] points = pathContainer.GetPathPoints();
            if (points.Length == 0) return;
            float length = 0f;
            for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
            Transform me = transform;
            // Here the object goes along straight segments between the points at speed units per
            // second and stops at the last; SWS's splineMove also offers curved paths and looping.
            tween = DOTween.Add(new Tweener(me, speed > 0f ? length / speed : 0f, _ => t => me.position = PointAt(points, length * t)));
            tween.SetEase(Ease.Linear);
        }

        static Vector3 PointAt(Vector3[] points, float distance)
        {
            for (int i = 1; i < points.Length; i++)
            {
                float d = Vector3.Distance(points[i - 1], points[i]);
                if (distance <= d && d > 0f) return Vector3.Lerp(points[i - 1], points[i], distance / d);
                distance -= d;
            }
            return points[points.Length - 1];
        }

        public void Pause(float seconds = 0f)
        {
            if (tween == null) return;
            tween.Pause();
            if (seconds > 0f) Invoke("Resume", seconds);
        }

        public void Resume() { if (tween != null) tween.Play(); }

        public void Stop()
        {
            CancelInvoke("Resume");
            if (tween != null) tween.Kill(false);
            tween = null;
        }
    }
}
