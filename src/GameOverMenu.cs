/*
 * Closes the game-over menu when any Rewired player presses Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

public class GameOverMenu : MonoBehaviour
{
    void Update()
    {
        foreach (var player in ReInput.players.Players)
        {
            if (player.GetButtonDown("Escape"))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
