// Stand-in for CodingJar's StateMachine, written from its caller (GameManager): a state is a child
// object whose scripts act in OnEnable, so SetState deactivates the current state's object and
// activates the given one. See README.md.
using UnityEngine;

namespace CodingJar
{
    public class StateMachine : MonoBehaviour
    {
        private GameObject _currentState;

        public void SetState(GameObject state)
        {
            if (_currentState)
                _currentState.SetActive(false);
            _currentState = state;
            state.SetActive(true);
        }
    }
}
