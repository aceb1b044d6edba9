// Stand-in for Mirror's attributes, sync lists and SceneOperation, written for Carbon's scripts; not Mirror's code.
// Nothing is woven: commands and RPCs are plain method calls and sync lists are plain lists, as on a host.
using System;
using System.Collections.Generic;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    // A method a client calls that runs on the server.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SyncVarAttribute : Attribute { }

    // Marks a string field that names a scene.
    [AttributeUsage(AttributeTargets.Field)]
    public class SceneAttribute : Attribute { }

    public class SyncListInt : List<int> { }

    public class SyncListBool : List<bool> { }

    public enum SceneOperation { Normal, LoadAdditive, UnloadAdditive }
}
