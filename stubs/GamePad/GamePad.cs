// Stand-in for the CarbonController gamepad library (GamePad, CButton, CAxis, PlayerIndex), written for Carbon's scripts;
// not the library's code. Pads are driven by tests through the driver methods at the bottom of GamePad.
using System.Collections.Generic;
using UnityEngine;

public enum PlayerIndex { Any = 0, One = 1, Two = 2, Three = 3, Four = 4, Five = 5 }

public enum CButton { A, B, X, Y, Back, Start, LB, RB, LS, RS }

public enum CAxis { LT, RT }

public static class GamePad
{
    private class Pad
    {
        public readonly HashSet<CButton> buttons = new HashSet<CButton>();
        public readonly Dictionary<CAxis, float> axes = new Dictionary<CAxis, float>();
        public Vector2 leftStick, rightStick, dPad;
    }

    private static readonly Dictionary<PlayerIndex, Pad> pads = new Dictionary<PlayerIndex, Pad>();

    // The connected pads that `player` reads: that pad, or every pad for PlayerIndex.Any.
    private static IEnumerable<Pad> Read(PlayerIndex player)
    {
        if (player != PlayerIndex.Any)
        {
            if (pads.TryGetValue(player, out Pad pad)) yield return pad;
            yield break;
        }
        for (var p = PlayerIndex.One; p <= PlayerIndex.Five; p++)
        {
            if (pads.TryGetValue(p, out Pad pad)) yield return pad;
        }
    }

    public static bool GetButton(CButton button, PlayerIndex player = PlayerIndex.Any)
    {
        foreach (Pad pad in Read(player))
        {
            if (pad.buttons.Contains(button)) return true;
        }
        return false;
    }

    public static float GetAxis(CAxis axis, PlayerIndex player = PlayerIndex.Any)
    {
        float value = 0f;
        foreach (Pad pad in Read(player))
        {
            if (pad.axes.TryGetValue(axis, out float v) && v > value) value = v;
        }
        return value;
    }

    public static Vector2 GetLeftStick(PlayerIndex player = PlayerIndex.Any) => FirstNonZero(player, pad => pad.leftStick);

    public static Vector2 GetRightStick(PlayerIndex player = PlayerIndex.Any) => FirstNonZero(player, pad => pad.rightStick);

    public static Vector2 GetDPad(PlayerIndex player = PlayerIndex.Any) => FirstNonZero(player, pad => pad.dPad);

    private static Vector2 FirstNonZero(PlayerIndex player, System.Func<Pad, Vector2> get)
    {
        foreach (Pad pad in Read(player))
        {
            Vector2 v = get(pad);
            if (v.x != 0f || v.y != 0f) return v;
        }
        return new Vector2(0f, 0f);
    }

    // ---- Driver API (stand-in's own, for tests). Setting any input on a pad connects it. ----

    public static void Connect(PlayerIndex player)
    {
        if (player != PlayerIndex.Any && !pads.ContainsKey(player)) pads[player] = new Pad();
    }

    public static void Disconnect(PlayerIndex player) => pads.Remove(player);

    public static bool IsConnected(PlayerIndex player) => player == PlayerIndex.Any ? pads.Count > 0 : pads.ContainsKey(player);

    public static void Reset() => pads.Clear();

    public static void SetButton(PlayerIndex player, CButton button, bool pressed)
    {
        Pad pad = Get(player);
        if (pressed) pad.buttons.Add(button);
        else pad.buttons.Remove(button);
    }

    public static void SetAxis(PlayerIndex player, CAxis axis, float value) => Get(player).axes[axis] = value;

    public static void SetLeftStick(PlayerIndex player, Vector2 value) => Get(player).leftStick = value;

    public static void SetRightStick(PlayerIndex player, Vector2 value) => Get(player).rightStick = value;

    public static void SetDPad(PlayerIndex player, Vector2 value) => Get(player).dPad = value;

    private static Pad Get(PlayerIndex player)
    {
        if (player == PlayerIndex.Any) throw new System.ArgumentException("set input on a specific pad, not PlayerIndex.Any");
        Connect(player);
        return pads[player];
    }
}

namespace CarbonController
{
    // Some scripts say `using CarbonController;` although the pad types are global; this keeps the namespace present.
    internal static class NamespaceMarker { }
}
