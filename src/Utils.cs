using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Fisher-Yates, in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, System.Random random)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }

    public static Vector3 Translate(this Vector3 point, float x, float y, float z)
    {
        return new Vector3(point.x + x, point.y + y, point.z + z);
    }

    /// <summary>
    /// Closes every open dialog, the topmost first; each close takes its dialog off Dialogs.Modals.
    /// </summary>
    public static void CloseModals()
    {
        for (int i = Dialogs.Modals.Count - 1; i >= 0; i--)
        {
            Dialogs.CloseDialog(Dialogs.Modals[i]);
        }
    }
}
