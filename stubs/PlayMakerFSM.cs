// Stand-in for the PlayMaker state machine plug-in; its graphs live in Unity scenes, so the host
// gives the states: each the name of a method sent to this GameObject every frame, or null.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public List<string> states = new List<string>();
    private int _state;

    public void SendEvent(string fsmEvent)
    {
        if (fsmEvent == "GOTO_NEXT" && _state < states.Count - 1) _state++;
    }

    private void Update()
    {
        if (_state < states.Count && states[_state] != null) SendMessage(states[_state]);
    }
}
