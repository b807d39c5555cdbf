/*
 * When ZoomIn is called, tweens the attached camera's orthographic size to 1 over 1.1 seconds with
 * an ease-in curve; the component also runs in edit mode.
 */
using UnityEngine;
using DG.Tweening;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class StingersCameraZoom : MonoBehaviour {
  public void ZoomIn() {
    Camera camera = GetComponent<Camera>();
    DOTween.To(() => camera.orthographicSize, x => camera.orthographicSize = x, 1, 1.1f).SetEase(Ease.InQuad);
  }
}
