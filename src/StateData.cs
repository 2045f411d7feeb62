/*
 * Pairs a state id with a parameterless callback that StateBehaviour.UpdateState runs when that
 * state is entered.
 */
using UnityEngine;

public class StateData 
{
    public int state_id;

    public delegate void CallBack();
    public CallBack callback;

    public StateData () {}

    public StateData(int state_id, CallBack callback):this()
    {
        this.state_id = state_id;
        this.callback = callback;
    }

}
