using UnityEngine;

/// <summary>
/// Runs the match: a level transition to the current floor, the fight, and after a death the
/// fight over screen, moving one floor toward the loser's side until a player leaves the floors.
/// </summary>
public class Mechanics : MonoBehaviour
{
    public GameState gameState;
    /// <summary>
    /// Left to right; -1 and floors.Length as currentFloorIdx mean a player has left them.
    /// </summary>
    public GameObject[] floors;
    public int currentFloorIdx;
    public GameObject currentFloor;
    public float levelTransitionTime = 2f;
    public float fightOverDelay = 1f;
    /// <summary>
    /// How far from the floor's middle each player begins a fight.
    /// </summary>
    public float playerStartDistance = 2f;

    private bool started;
    private Timeout stateTimeout;

    void Start()
    {
        this.currentFloorIdx = this.floors.Length / 2;
        this.currentFloor = this.floors[this.currentFloorIdx];
    }

    /// <summary>
    /// The first transition begins in the first frame, after every behaviour has had its Start.
    /// </summary>
    void Update()
    {
        if (!this.started)
        {
            this.started = true;
            this.StartLevelTransition();
        }

        this.stateTimeout.Update();
        if (this.gameState == GameState.LevelTransition && this.stateTimeout.TimedOutNow())
        {
            this.StartFight();
        }
        else if (this.gameState == GameState.FightToFightOver && this.stateTimeout.TimedOutNow())
        {
            this.gameState = GameState.FightOver;
        }
        else if (this.gameState == GameState.FightOver
            && (Input.GetKeyDown("space") || InControl.InputManager.ActiveDevice.MenuWasPressed))
        {
            if (this.currentFloorIdx == -1 || this.currentFloorIdx == this.floors.Length)
            {
                Application.LoadLevel("Menu");
            }
            else
            {
                this.StartLevelTransition();
            }
        }
    }

    /// <summary>
    /// Only the first death of a fight counts.
    /// </summary>
    public void PlayerDied(GameObject deadPlayer)
    {
        if (this.gameState != GameState.Fight)
        {
            return;
        }

        this.currentFloorIdx += deadPlayer.name == "P1" ? -1 : 1;
        if (this.currentFloorIdx >= 0 && this.currentFloorIdx < this.floors.Length)
        {
            this.currentFloor = this.floors[this.currentFloorIdx];
        }
        this.gameState = GameState.FightToFightOver;
        this.stateTimeout.Start(this.fightOverDelay);
        this.Broadcast("OnPlayerDeath", deadPlayer);
    }

    private void StartLevelTransition()
    {
        this.gameState = GameState.LevelTransition;
        this.stateTimeout.Start(this.levelTransitionTime);
        this.Broadcast("OnLevelChange", null);
    }

    /// <summary>
    /// P1 begins on the left of the current floor, P2 on the right, facing each other.
    /// </summary>
    private void StartFight()
    {
        Transform p1 = GameObject.FindGameObjectWithTag("P1").transform;
        Transform p2 = GameObject.FindGameObjectWithTag("P2").transform;
        Vector3 middle = this.currentFloor.transform.position;
        p1.position = middle - new Vector3(this.playerStartDistance, 0, 0);
        p2.position = middle + new Vector3(this.playerStartDistance, 0, 0);
        p1.forward = p2.position - p1.position;
        p2.forward = p1.position - p2.position;

        this.gameState = GameState.Fight;
        this.Broadcast("OnLevelStart", null);
    }

    /// <summary>
    /// Sends the message to every object in the level that has a receiver.
    /// </summary>
    private void Broadcast(string message, object value)
    {
        foreach (GameObject receiver in FindObjectsOfType<GameObject>())
        {
            receiver.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
