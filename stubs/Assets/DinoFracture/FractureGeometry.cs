// Stand-in for the DinoFracture asset's FractureGeometry: fracturing swaps the object for a few loose pieces.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DinoFracture
{
    [Serializable]
    public class FractureEvent : UnityEvent<GameObject, Bounds> { }

    public class FractureGeometry : MonoBehaviour
    {
        static readonly Vector2[] quarters = { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(1, 1) };

        public FractureEvent OnFractureCompleted;

        public GameObject ActivateFracture()
        {
            if (!gameObject.activeInHierarchy) return null;
            var scale = transform.lossyScale;
            var bounds = new Bounds(transform.position, scale);
            var root = new GameObject(name + " fragments");
            root.transform.position = transform.position;
            root.transform.rotation = transform.rotation;
            for (int i = 0; i < quarters.Length; i++)
            {
                var piece = new GameObject($"{name} piece {i}");
                piece.transform.SetParent(root.transform, false);
                piece.transform.localPosition = Vector3.Scale(new Vector3(quarters[i].x, quarters[i].y, 0f) * 0.25f, scale);
                piece.transform.localScale = Vector3.Scale(scale, new Vector3(0.5f, 0.5f, 1f));
                piece.AddComponent<BoxCollider>();
                piece.AddComponent<Rigidbody>();
            }
            gameObject.SetActive(false);
            Engine.Say($"fracture: {name}");
            OnFractureCompleted?.Invoke(root, bounds);
            return root;
        }
    }
}
