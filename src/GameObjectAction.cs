/*
 * Runs a list of timed steps on Unity objects one after another: moving, scaling, rotating,
 * tinting, jumping, waiting, playing a timeline, firing an event, or jumping back to an earlier
 * step. RunAction or RunAndStop picks a starting index, and InternalRunAction starts one coroutine
 * for that step. Each coroutine ends by calling OnActionFinished, which advances actionId and
 * starts the next step until _stopId is reached. Starting or stopping calls StopAllCoroutines, so
 * one chain runs at a time per component. Nothing starts while the component is disabled, and each
 * step's data lives in a serialized IntervalAction whose numbered fields change meaning with its
 * ParametersType.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
public class GameObjectAction : MonoBehaviour
{


    /// <summary>
    /// A concrete serializable subclass of the generic UnityEvent lets Unity save these listeners
    /// and show them in the inspector; listeners receive this component.
    /// </summary>
    [System.Serializable]
    public class TriggerEvent : UnityEvent<GameObjectAction>{}
    /// <summary>
    /// Index of the step now running; OnActionFinished advances it and Loop steps rewrite it.
    /// </summary>
    [HideInInspector]
    public int actionId = 0;
    /// <summary>
    /// Last index the chain runs to: the final index for RunAction, the start index for RunAndStop,
    /// and back to the final index once a chain ends.
    /// </summary>
    private int _stopId;
    /// <summary>
    /// Repeat count for Loop steps; one counter is shared by every Loop step in the list, and
    /// InternalStopAction clears it.
    /// </summary>
    private int _loopCount;
    /// <summary>
    /// Steps run in list order; entries are reference objects, so random values written back into
    /// them stay for later runs.
    /// </summary>
    public List<IntervalAction> actionList= new List<IntervalAction>();
    public bool playOnAwake = false;
    public bool play;
    
    public TriggerEvent OnActionBegan=new TriggerEvent();
    public TriggerEvent OnActionStop=new TriggerEvent();

    /// <summary>
    /// Gate for every public start and stop call; true only between OnEnable and OnDisable.
    /// </summary>
    private bool _enableEvent;

    public bool paused;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Set before RunAction, which returns at once while this flag is false.
        _enableEvent = true;
        if (playOnAwake)
        {
            RunAction(0);
        }

        _stopId = actionList.Count-1;
        
    }

    private void OnDisable()
    {
        // Stops running coroutines without raising OnActionStop; only StopAction and the natural
        // end of a chain raise it.
        InternalStopAction();
        _enableEvent = false;
    }


    private void Update()
    {
        if (paused)
        {
            return;
        }
    }

   

    /// <summary>
    /// Restarts from step i and runs through the last step. An index at or past the list length
    /// cancels any current chain, starts nothing and raises no event.
    /// </summary>
    public void RunAction(int i)
    {
        if (!_enableEvent)
        {
            return;
        }
        InternalStopAction();
        actionId = i;
        if (actionId < actionList.Count)
        {
            _stopId = actionList.Count-1;
            if(OnActionBegan!=null){
                OnActionBegan.Invoke(this);
            }
            InternalRunAction();
        }
    }

    /// <summary>
    /// Like RunAction but sets _stopId to i, so only step i runs before OnActionStop fires. A Loop
    /// step at i can still move actionId back, and the chain then runs forward to i again.
    /// </summary>
    public void RunAndStop(int i)
    {
        if (!_enableEvent)
        {
            return;
        }
        InternalStopAction();
        actionId = i;
        if (actionId < actionList.Count)
        {
            _stopId = i;
            if(OnActionBegan!=null){
                OnActionBegan.Invoke(this);
            }
            InternalRunAction();
        }
    }

    private void InternalStopAction()
    {
        // Clearing the count here makes a restarted chain repeat its loops from the beginning.
        _loopCount = 0;
        StopAllCoroutines();
    }

    public void StopAction()
    {
        if (!_enableEvent)
        {
            return;
        }
        InternalStopAction();
        if(OnActionStop!=null){
            OnActionStop.Invoke(this);
        }
        
    }

    private void InternalRunAction()
    {
        var a = actionList[actionId];

        // EmptyAction finishes at once, so a run of empty steps advances through nested calls
        // within the same frame rather than one step per frame.
        if (a.type is ParametersType.EmptyAction)
        {
            OnActionFinished();
        }

        // Every other type starts one coroutine that ends by calling OnActionFinished, so steps
        // chain through coroutine completion rather than through Update.
        if (a.type is ParametersType.MoveTo)
        {
            StartCoroutine(coMoveTo(a));
        }
        else if (a.type is ParametersType.MoveBy)
        {
            StartCoroutine(coMoveBy(a));
        }
        else if(a.type is ParametersType.Delay)
        {
            StartCoroutine(coDelay(a));
        }
        else if (a.type is ParametersType.ScaleTo)
        {
            StartCoroutine(coScaleTo(a));
        }else if (a.type is ParametersType.ScaleBy)
        {
            StartCoroutine(coScaleBy(a));
        }else if (a.type is ParametersType.TimeLine)
        {
            StartCoroutine(coTimeline(a));
        }else if (a.type is ParametersType.Trigger)
        {
            StartCoroutine(coTrigger(a));
        }else if (a.type is ParametersType.RotateBy)
        {
            StartCoroutine(coRotateBy(a));
        }else if (a.type is ParametersType.RotateTo)
        {
            StartCoroutine(coRotateTo(a));
        }else if (a.type is ParametersType.TintTo)
        {
            StartCoroutine(coTintTo(a));
        }else if (a.type is ParametersType.JumpBy)
        {
            StartCoroutine(coJumpBy(a));
        }else if (a.type is ParametersType.JumpTo)
        {
            StartCoroutine(coJumpTo(a));
        }else if (a.type is ParametersType.Loop)
        {
            StartCoroutine(coLoop(a));
        }
    }

    private void OnActionFinished()
    {
        // Example: RunAction(1) on a list of four gives _stopId 3, so steps 1, 2 and 3 run, and
        // the call after step 3 takes the else branch and raises OnActionStop.
        if (actionId < _stopId)
        {
            actionId++;
            InternalRunAction();
        }
        else
        {
            _stopId = actionList.Count-1;
            if(OnActionStop!=null){
                OnActionStop.Invoke(this);
            }
            
        }
    }
    
    
    /// <summary>
    /// Moves target to a point in world space, or in local space with boolVar3. The destination is
    /// transformVar's position if set, else a random point in the box between vector3Var1 and
    /// vector3Var2 when boolVar2, else vector3Var, and the chosen point is written back into
    /// vector3Var.
    /// </summary>
    IEnumerator coMoveTo(IntervalAction a)
    {
        // With boolVar1 the duration is drawn from floatVar1 to floatVar2 and stored into
        // floatVar, replacing the configured value for later runs too.
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        var start = Vector3.zero;
        if (a.boolVar3)//if use localpostion value;
        {
            start = a.target.transform.localPosition;
        }
        else
        {
            start = a.target.transform.position;
        }

        if (a.transformVar!=null)
        { 
            if (a.boolVar3)//if use localpostion value;
            {
                a.vector3Var = a.transformVar.transform.localPosition;
            }
            else
            {
                a.vector3Var = a.transformVar.transform.position;
            }
        }else if (a.boolVar2)
        {
            a.vector3Var = new Vector3(
                Random.Range(a.vector3Var1.x, a.vector3Var2.x),
                Random.Range(a.vector3Var1.y, a.vector3Var2.y),
                Random.Range(a.vector3Var1.z, a.vector3Var2.z));
        }

        var end = a.vector3Var;

        
        // boolVar5, boolVar6 and boolVar7 keep the start's x, y or z, so motion happens only on
        // the other axes.
        if(a.boolVar5){
            end = new Vector3(start.x,end.y,end.z);
            
        }
        if(a.boolVar6){
            end = new Vector3(end.x,start.y,end.z);
        }
        if(a.boolVar7){
            end = new Vector3(end.x,end.y,start.z);
            
        }

        var duration = a.floatVar;
        // With boolVar4, floatVar is a speed in units per second: a distance of 10 at speed 5
        // gives a 2-second move.
        if (a.boolVar4)//set speed
        {
            duration = Vector3.Distance(start, end) / a.floatVar;
        }

        float timeElapsed = 0;
        // t climbs from 0 toward 1 with frame time; a zero or negative duration skips the loop and
        // goes straight to the end position below.
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            if (a.boolVar3)//if use localpostion value;
            {
                a.target.transform.localPosition = Vector3.Lerp(start, end, t);    
            }
            else
            {
                a.target.transform.position = Vector3.Lerp(start, end, t);    
            }
            
            timeElapsed += Time.deltaTime;
            // One step per frame, resuming after rendering.
            yield return new WaitForEndOfFrame();

        }

        // The loop exits before t reaches 1, so the exact final position is set here.
        if (a.boolVar3)//if use localpostion value;
        {
            a.target.transform.localPosition = end;
        }
        else
        {
            a.target.transform.position = end;
        }
        OnActionFinished();
    }

    /// <summary>
    /// Offsets target by vector3Var in world space only, with the offset drawn per axis from the
    /// vector3Var1 to vector3Var2 box when boolVar2.
    /// </summary>
    IEnumerator coMoveBy(IntervalAction a)
    {
       
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }

       
        if (a.boolVar2)
        {
            a.vector3Var = new Vector3(
                Random.Range(a.vector3Var1.x, a.vector3Var2.x),
                Random.Range(a.vector3Var1.y, a.vector3Var2.y),
                Random.Range(a.vector3Var1.z, a.vector3Var2.z));
        }

        float timeElapsed = 0;
        var start = Vector3.zero;
        
        start = a.target.transform.position;

        var end =start + a.vector3Var;

        var duration = a.floatVar;
        if (a.boolVar4)//set speed
        {
            duration = Vector3.Distance(start, end) / a.floatVar;
        }
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            a.target.transform.position =Vector3.Lerp(start, end, t);    

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();

        }

        a.target.transform.position = end;
        OnActionFinished();
    }

    /// <summary>
    /// Scales localScale to vector3Var; floatVar here is always a duration, never a speed.
    /// </summary>
    IEnumerator coScaleTo(IntervalAction a)
    {

        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        float timeElapsed = 0;
        var start = a.target.transform.localScale;
        var end =a.vector3Var;
        while (timeElapsed < a.floatVar)
        {
            float t = timeElapsed / a.floatVar;
            a.target.transform.localScale =Vector3.Lerp(start, end, t);    

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();

        }
        a.target.transform.localScale = end;
        OnActionFinished();
    }
    
    
    IEnumerator coScaleBy(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        float timeElapsed = 0;
        var start = a.target.transform.localScale;
        // Factors multiply per axis: start (2, 2, 1) with vector3Var (0.5, 0.5, 1) ends at (1, 1,
        // 1).
        var end =new Vector3(start.x*a.vector3Var.x,start.y*a.vector3Var.y,start.z*a.vector3Var.z); 
        while (timeElapsed < a.floatVar)
        {
            float t = timeElapsed / a.floatVar;
            a.target.transform.localScale =Vector3.Lerp(start, end, t);    

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();

        }
        a.target.transform.localScale = end;
        OnActionFinished();
    }

    IEnumerator coDelay(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }

        yield return new WaitForSeconds(a.floatVar);
        
        OnActionFinished();
    }

    IEnumerator coTimeline(IntervalAction a)
    {
        // The step's length comes from the director's duration read before Play; a further 0.1
        // seconds passes before Stop.
        var dur = (float)a.playableDirector.duration;
        a.playableDirector.Play();
        yield return new WaitForSeconds(dur+0.1f);
        a.playableDirector.Stop();
        OnActionFinished();
        
    }
    
    IEnumerator coTrigger(IntervalAction a)
    {

        // Listeners receive the step itself, not this component.
        a.OnTriggerEvent1?.Invoke(a);
        // Yielding a plain value waits one frame in Unity; the 0.1 is not a duration.
        yield return 0.1f;
        OnActionFinished();
    }

    /// <summary>
    /// intVar is the index of the step to jump back to: actionId is set to intVar-1 and
    /// OnActionFinished increments it, so intVar 2 resumes at index 2. A negative intVar1 repeats
    /// forever; otherwise the chain repeats intVar1 times in total, then continues past the loop
    /// with the count cleared for the next loop.
    /// </summary>
    IEnumerator coLoop(IntervalAction a)
    {
        yield return 0.1f;
        if (a.intVar1 < 0)
        {
            actionId = a.intVar-1;
        }
        else
        {
            if (_loopCount < a.intVar1 - 1)
            {
                _loopCount++;
                actionId = a.intVar-1;
            }
            else
            {
                _loopCount = 0;
            }
        }

        OnActionFinished();
    }
    
    IEnumerator coRotateBy(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        var timeElapsed = 0f;
        // Only z rotates; a reading of 270 becomes -90, keeping the start within (-180, 180].
        var start = a.target.transform.rotation.eulerAngles.z;
        start = start >180 ?start -360:start;

        if (a.boolVar2)
        {
            a.floatVar3 = Random.Range(a.floatVar4, a.floatVar5);
        }

        // floatVar3 is a relative angle, random between floatVar4 and floatVar5 when boolVar2;
        // interpolating the plain number lets a 360-degree value make a full spin.
        var end = start + a.floatVar3;
        
        while (timeElapsed < a.floatVar)
        {
            float t = timeElapsed / a.floatVar;
            var angel = start * (1 - t) + t * end;
            // x and y are read back each frame and kept unchanged.
            a.target.transform.rotation=Quaternion.Euler(a.target.transform.rotation.eulerAngles.x,a.target.transform.rotation.eulerAngles.y,angel);

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        a.target.transform.rotation=Quaternion.Euler( a.target.transform.rotation.eulerAngles.x,a.target.transform.rotation.eulerAngles.y,end);
        OnActionFinished();
    }
    
    IEnumerator coRotateTo(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        
        var timeElapsed = 0f;
        var start = a.target.transform.rotation.eulerAngles.z;
        start = start >180 ?start -360:start;

        if (a.boolVar2)
        {
            a.floatVar3 = Random.Range(a.floatVar4, a.floatVar5);
        }
        // floatVar3 is an absolute z angle here; with boolVar4, going from -90 to 90 at speed 90
        // takes 2 seconds.
        var end = a.floatVar3;

        var duration = 0f;
        if (a.boolVar4)//set speed
        {
            duration = Mathf.Abs(start-end) / a.floatVar;
        }
        else
        {
            duration = a.floatVar;
        }

      
        
        while (timeElapsed < duration)
        {
            float t = timeElapsed / duration;
            var angel = start * (1 - t) + t * end;
            a.target.transform.rotation=Quaternion.Euler(a.target.transform.rotation.eulerAngles.x,a.target.transform.rotation.eulerAngles.y,angel);

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        a.target.transform.rotation=Quaternion.Euler( a.target.transform.rotation.eulerAngles.x,a.target.transform.rotation.eulerAngles.y,end);
        OnActionFinished();
    }
    
    IEnumerator coTintTo(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        var timeElapsed = 0f;
        // The colour is read once from the target's SpriteRenderer at the start.
        var start = a.target.GetComponent<SpriteRenderer>().color;
        if (a.boolVar2)
        {
            // One random fraction picks a colour on the line between colorVar1 and colorVar2, not
            // an independent value per channel.
            a.colorVar = Color.Lerp(a.colorVar1,a.colorVar2,Random.Range(0,1f));
        }

        var end = a.colorVar;
        
        while (timeElapsed < a.floatVar)
        {
            float t = timeElapsed / a.floatVar;
            a.target.GetComponent<SpriteRenderer>().color=Color.Lerp(start,end,t);

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        a.target.GetComponent<SpriteRenderer>().color=end;
        OnActionFinished();
    }
    
    /// <summary>
    /// Jumps by offset vector3Var in two straight halves of floatVar/2 seconds each, through a peak
    /// point. Here boolVar4 selects local space and boolVar3 a random height, the reverse of
    /// coJumpTo.
    /// </summary>
    IEnumerator coJumpBy(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        var timeElapsed = 0f;
        var start = a.target.transform.position;
        if (a.boolVar4)//if use local pos
        {
            start = a.target.transform.localPosition;
        }
        var moveHeight = a.floatVar3;
        if (a.boolVar3)//if height is random
        {
            moveHeight = Random.Range(a.floatVar4, a.floatVar5);
        }

        var end = start + a.vector3Var;
        // The peak takes the x and z midpoints but y is start.y plus the height: start (0, 0, 0),
        // offset (4, 0, 0), height 2 gives peak (2, 2, 0).
        var middle = new Vector3((start.x + end.x) * 0.5f, start.y + moveHeight, 0.5f * (start.z + end.z));

        
        while (timeElapsed < a.floatVar*0.5f)
        {
            float t = timeElapsed / (a.floatVar*0.5f);
            if (a.boolVar4)//if use local pos
            {
                a.target.transform.localPosition =Vector3.Lerp(start, middle, t);
            }
            else
            {
                a.target.transform.position =Vector3.Lerp(start, middle, t);
            }
            
            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (a.boolVar4)//if use local pos
        {
            a.target.transform.localPosition = middle;
        }
        else
        {
            a.target.transform.position = middle;
        }


        // Reset so the second half gets its own full half duration.
        timeElapsed = 0; 

        while (timeElapsed < a.floatVar*0.5f)
        {
            float t = timeElapsed / (a.floatVar*0.5f);
            
            if (a.boolVar4)//if use local pos
            {
                a.target.transform.localPosition =Vector3.Lerp(middle, end, t);
            }
            else
            {
                a.target.transform.position =Vector3.Lerp(middle, end, t);      
            }

            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (a.boolVar4)//if use local pos
        {
            a.target.transform.localPosition = end;
        }
        else
        {
            a.target.transform.position = end;      
        }
        OnActionFinished();
    }
    
    /// <summary>
    /// Jumps to an absolute point chosen the way coMoveTo picks its destination; boolVar3 selects
    /// local space and boolVar4 a random height between floatVar4 and floatVar5.
    /// </summary>
    IEnumerator coJumpTo(IntervalAction a)
    {
        if (a.boolVar1)
        {
            a.floatVar = Random.Range(a.floatVar1, a.floatVar2);
        }
        var timeElapsed = 0f;
        var start = a.target.transform.position;
        if (a.boolVar3)//if use local pos
        {
            start = a.target.transform.localPosition;
        }
        
        if (a.transformVar!=null)
        { 
            if (a.boolVar3)//if use localpostion value;
            {
                a.vector3Var = a.transformVar.transform.localPosition;
            }
            else
            {
                a.vector3Var = a.transformVar.transform.position;
            }
        }else if (a.boolVar2)
        {
            a.vector3Var = new Vector3(
                Random.Range(a.vector3Var1.x, a.vector3Var2.x),
                Random.Range(a.vector3Var1.y, a.vector3Var2.y),
                Random.Range(a.vector3Var1.z, a.vector3Var2.z));
        }

        var end = a.vector3Var;

        var moveHeight = a.floatVar3;
        if (a.boolVar4)//if height is random
        {
            moveHeight = Random.Range(a.floatVar4, a.floatVar5);
        }


        var middle = new Vector3((start.x + end.x) * 0.5f, start.y + moveHeight, 0.5f * (start.z + end.z));

        while (timeElapsed < a.floatVar*0.5f)
        {
            float t = timeElapsed / (a.floatVar*0.5f);
            a.target.transform.position =Vector3.Lerp(start, middle, t);
            // When boolVar3 is set, this local write follows the world write above and decides the
            // position for the frame.
            if (a.boolVar3)//if use local pos
            {
                a.target.transform.localPosition =Vector3.Lerp(start, middle, t);
            }
            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        
        a.target.transform.position = middle;

        timeElapsed = 0; 
        while (timeElapsed < a.floatVar*0.5f)
        {
            float t = timeElapsed / (a.floatVar*0.5f);
            a.target.transform.position =Vector3.Lerp(middle, end, t);      
            if (a.boolVar3)//if use local pos
            {
                a.target.transform.localPosition =Vector3.Lerp(middle, end, t);
            }
            timeElapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        a.target.transform.position = end;
        if (a.boolVar3)//if use local pos
        {
            a.target.transform.localPosition = end;
        }
        OnActionFinished();
    }

    /// <summary>
    /// Destroy removes obj after the current Update loop, not immediately.
    /// </summary>
    public void DestoryGameObject(GameObject obj)
    {
        Destroy(obj);
    }

}

/// <summary>
/// Values are explicit because Unity saves enum fields as numbers; renumbering would change the
/// type of already saved steps.
/// </summary>
public enum ParametersType
{
    EmptyAction = 0,
    MoveBy = 1,
    MoveTo = 2,
    Delay = 3,
    ScaleTo = 4,
    ScaleBy = 5,
    TimeLine = 6,
    Trigger = 7,
    RotateBy = 8,
    TintTo = 9,
    JumpBy = 10,
    JumpTo = 11,
    Loop = 12,
    RotateTo =13,
}
/// <summary>
/// One serialized step. Its generic fields change meaning with type: floatVar is a duration or
/// speed, floatVar1 and floatVar2 bound a random duration, floatVar3 is an angle or jump height
/// with floatVar4 and floatVar5 as its random range, and vector3Var1 and vector3Var2 bound a random
/// point.
/// </summary>
[System.Serializable]
public class IntervalAction
{
    /// <summary>
    /// Concrete serializable subclass so Unity can store the generic event.
    /// </summary>
    [System.Serializable]
    public class TriggerEvent : UnityEvent<IntervalAction> { }
    public ParametersType type= ParametersType.EmptyAction;
    public float floatVar=1;
    public float floatVar1;
    public float floatVar2=1;
    public float floatVar3;
    public float floatVar4;
    public float floatVar5=1;
    public bool playOnAwake;
    public bool boolVar;
    public bool boolVar1;
    public bool boolVar2;
    public bool boolVar3;
    public bool boolVar4;
    public bool boolVar5;
    public bool boolVar6;
    public bool boolVar7;

    public Vector3 vector3Var=Vector3.zero;
    public Vector3 vector3Var1=Vector3.zero;
    public Vector3 vector3Var2=Vector3.zero;

    /// <summary>
    /// Used by Loop. intVar is the index of the step to jump to, and intVar1 is the repeat count, where
    /// a negative value means forever.
    /// </summary>
    public int intVar;
    
    public int intVar1;
    public Color colorVar=Color.white;
    public Color colorVar1=Color.white;
    public Color colorVar2=Color.white;
    /// <summary>
    /// When set, MoveTo and JumpTo take their destination from this transform on each run,
    /// overriding vector3Var.
    /// </summary>
    public Transform transformVar;
    /// <summary>
    /// Object that the step moves, scales, rotates or tints.
    /// </summary>
    public GameObject target;
    public PlayableDirector playableDirector;

    public bool play;

    private bool _playing;
    public string note="None";
    
    /// <summary>
    /// Invoked by Trigger steps; hidden from the inspector, so listeners cannot be set there.
    /// </summary>
    [HideInInspector]
    public TriggerEvent OnTriggerEvent1=new TriggerEvent();
   
}
