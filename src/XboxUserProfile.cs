/*
 * Unity component that deactivates its own GameObject on Awake, so Start, which fetches Rewired
 * player 0 and calls SetUserName, runs only after reactivation.
 */
using UnityEngine;
using Rewired;

public class XboxUserProfile : MonoBehaviour
{
    public LocalizedText userText;
    private int lastUserId;
    private Rewired.Player player;

    private void Awake()
    {
        this.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Index 0 selects the first Rewired player, whose reference is kept for later use.
        player = ReInput.players.GetPlayer(0);
        SetUserName();
    }

    private void SetUserName()
    {
    }

    private void Update() {
    }
}
