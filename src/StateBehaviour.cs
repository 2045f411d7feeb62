using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tạo sẵn cái khung để có thể tạo ra các trạng thái biến đổi của object
/// </summary>
public class StateBehaviour : MonoBehaviour 
{
    protected int state;
    private Dictionary<int, StateData> states = new Dictionary<int, StateData>();

    /// <summary>
    /// Throws if the same state id is added twice.
    /// </summary>
    protected void AddState(int state_id, StateData.CallBack callback)
    {
        states.Add(state_id, new StateData(state_id, callback));
    }

    /// <summary>
    /// The state is changed even when no callback is registered for it; a registered callback runs
    /// on every call, including repeats of the current state.
    /// </summary>
    protected void UpdateState(int nextstate)
    {
        state = nextstate;
        if (states.ContainsKey(state))
        {
            StateData data = states[state];
            if (data!=null && data.callback!=null)
            {
                data.callback();
            }
        }
    }    
}
