/*
 * Nests UI input blocking with a counter. The first Disable turns off EventSystem navigation and
 * every enabled pointer input module, and only the Enable that brings the count back to zero turns
 * them on again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDisableInput
{
    static List<PointerInputModule> disabled = new List<PointerInputModule>();
    static int disableCount = 0;
    public static bool _enabled = true;

    public static bool Enabled
    {
        get { return _enabled; }
        set
        {
            // Only a change reaches Enable, so setting the same value twice does not move the
            // counter.
            if (value != _enabled)
                Enable(value);
            _enabled = value;
        }
    }

    public static void Disable()
    {
        if (disableCount++ == 0)
            UpdateState(false);
    }

    public static void Enable(bool enable)
    {
        if (!enable)
        {
            Disable();
            return;
        }

        if (--disableCount == 0)
        {
            UpdateState(true);
        }
        else if (disableCount < 0)
        {
            Debug.LogWarning("Warning UIDisableInput.Enable called more than Disable");
            disableCount = 0;
        }
    }

    static void UpdateState(bool enabled)
    {
        // Whichever state is asked for, modules switched off by an earlier disable are first
        // turned back on and forgotten.
        for (int i = 0; i < disabled.Count; i++)
            if (disabled[i]) disabled[i].enabled = true;

        disabled.Clear();


        var es = EventSystem.current;
        if (es == null) return;

        es.sendNavigationEvents = enabled;

        if (!enabled)
        {
            var comps = es.GetComponents<PointerInputModule>();
            if (comps != null)
                for (int i = 0; i < comps.Length; i++)
                {
                    var comp = comps[i];
                    if (comp.enabled)
                    {
                        comp.enabled = false;
                        disabled.Add(comp);
                    }
                }

            // Turning the EventSystem off and on runs its disable and enable handlers after its
            // pointer modules were switched off.
            es.enabled = false;
            es.enabled = true;
        }
    }
}
