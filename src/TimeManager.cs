using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/*
// USAGE:
TimeManager.AddTimedFunction("MethodName", this, 0.5f);
TimeManager.AddTimedFunction("MethodNameWithParam", this, 0.5f, false, false, params);
TimeManager.RemoveTimedFunction("MethodName", this);
TimeManager.RemoveAllTimedFunctions();

*/
public class TimeManager
{
    private static List<_TimedObject> _aTimedFunction;
    private const BindingFlags METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public TimeManager()
    {
    }

    public static void Init()
    {
        _aTimedFunction = new List<_TimedObject>(10);
    }

    public static void Update()
    {
        // Casting truncates, so frame times under 1 ms count as zero.
        _UpdateTimedCalls((int)(Time.deltaTime * 1000.0f)); // Must be in msecs, hence the *1000
    }

    private static void _UpdateTimeValues(int pDeltaSec)
    {
    }

    private static void _UpdateTimedCalls(int pDeltaMsec)
    {
        // A call may add or remove timed functions, or clear them all, so this frame's entries are
        // gone through from a copy, and those removed meanwhile are skipped.
        foreach (_TimedObject timed in _aTimedFunction.ToArray())
        {
            if (!_aTimedFunction.Contains(timed))
            {
                continue;
            }

            // Objects destroyed on the Unity side compare equal to null here.
            if (timed.myCaller == null)
            {
                _aTimedFunction.Remove(timed);
                Debug.Log("Remove timed function, caller null");
                continue;
            }

            if (timed.isPaused)
            {
                continue;
            }

            timed.myMsecDelay -= pDeltaMsec;

            if (timed.myMsecDelay <= 0)
            {
                // Call the function based on the info
                if (timed.myParams != null)
                {
                    // Only calls that carry arguments are guarded; a failing call without
                    // arguments still throws out of Update.
                    if (timed.myParams.Length > 0)
                    {
                        // Must catch exceptions here, reflection is naughty!
                        try
                        {
                            timed.myMethod.Invoke(timed.myCaller, timed.myParams);
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log("Timed Param Function Error: " + e);
                            Debug.Log("Caller: " + timed.myCaller + ", Params: " + timed.myParams.Length);
                        }
                        
                    }
                    else
                    {
                        timed.myMethod.Invoke(timed.myCaller, null);
                    }
                }
                else
                {
                    timed.myMethod.Invoke(timed.myCaller, null);
                }

                // Should we remove this object?
                if( !timed.repeat )
                {
                    _aTimedFunction.Remove(timed);
                }
                else
                {
                    // Repeating calls restart from the full delay, so any overshoot of this frame
                    // is dropped.
                    timed.myMsecDelay = timed.originalDelay;
                }
            }
        }
    }

    /// <summary>
    /// Both short overloads pass true for real time and false for repeat; isRealTimeBased is stored
    /// but never read in this scheduler.
    /// </summary>
    public static void AddTimedFunction(string pStrMethod, object pMyCaller, float pSecDelay)
    {
        AddTimedFunction(pStrMethod, pMyCaller, pSecDelay, true, false, new object[0]);
    }

    public static void AddTimedFunction(string pStrMethod, object pMyCaller, float pSecDelay, params object[] pParams)
    {
        AddTimedFunction(pStrMethod, pMyCaller, pSecDelay, true, false, pParams);
    }

    public static void AddTimedFunction(string pStrMethod, object pMyCaller, float pSecDelay, bool pIsRealTimeBased, bool pRepeat, params object[] pParams)
    {
        // Since the C# Reflection system has to work on methods, we need to
        // get the MethodInfo for the method being called, and we do this by grabbing the Method Object
        // of the Class type of the caller.
        if (_aTimedFunction == null || pMyCaller == null)
        {
            throw new System.Exception("Could not add new timed function: " + _aTimedFunction + " : " + pMyCaller);
        }

        // GetMethod finds public and private methods of the caller and returns null for a missing
        // name, which only fails when the call comes due.
        _aTimedFunction.Add(new _TimedObject(pMyCaller.GetType().GetMethod(pStrMethod, METHOD_FLAGS), pMyCaller, pSecDelay, pIsRealTimeBased, pRepeat, pParams));
    }

    /// <summary>
    /// Removes the first entry with this caller and method.
    /// </summary>
    public static void RemoveTimedFunction(string pStrMethod, object pMyCaller)
    {
        MethodInfo method = pMyCaller.GetType().GetMethod(pStrMethod, METHOD_FLAGS);
        System.Predicate<_TimedObject> isCaller = delegate(_TimedObject element)
        {
            return element.myCaller == pMyCaller && element.myMethod == method;
        };

        _TimedObject tmpObject = _aTimedFunction.Find(isCaller);

        if (tmpObject != null)
        {
            _aTimedFunction.Remove(tmpObject);
        }
    }

    public static void RemoveAllTimedFunctions()
    {
        _aTimedFunction.Clear();
        _aTimedFunction = new List<_TimedObject>(10);
    }
}

public class _TimedObject
{
    public MethodInfo myMethod;
    public object[] myParams;
    public object myCaller;
    public int myMsecDelay;
    public bool isRealTimeBased;
    public int originalDelay;
    public bool repeat;
    public bool isPaused;

    public _TimedObject(MethodInfo pMethod, object pMyCaller, float pSecDelay, bool pIsRealTimeBased, bool pRepeat, object[] pParams)
    {
        this.myMethod = pMethod;
        this.myCaller = pMyCaller;
        this.myMsecDelay = (int)(pSecDelay * 1000);
        this.originalDelay = myMsecDelay;
        this.isRealTimeBased = pIsRealTimeBased;
        this.repeat = pRepeat;
        this.myParams = pParams;
        this.isPaused = false;
    }
}
