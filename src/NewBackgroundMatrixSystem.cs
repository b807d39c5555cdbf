/*
 * Builds a 12 by 6 grid of child sprite objects on enable, spaced 120 world units apart, each
 * showing SmallSquareSpriteOne.
 */
using Braridex;
using UnityEngine;

public class NewBackgroundMatrixSystem : MonoBehaviour
{
  public Sprite SmallSquareSpriteOne;
  public Sprite SmallSquareSpriteTwo;

  void OnEnable () {
      _generateGrid();
  }

  private void _generateGrid () {
    int height = 6;
    int width = 12;

    for (int y = 0; y < height; y++) {
       for (int x = 0; x < width; x++) {
          var smallSquareGO = new GameObject("sm-sq");
          smallSquareGO.transform.parent = transform;
          // Example: x 11, y 5 is placed at (1320, 600) with z zero.
          smallSquareGO.transform.position = new Vector3(x * 120, y * 120);

          var smallSquareSpriteRenderer = smallSquareGO.AddComponent<SpriteRenderer>();
          smallSquareSpriteRenderer.sprite = SmallSquareSpriteOne;

       }
    }
  }
}
