using System;

namespace GarsaNex.PAW.Common
{
    /// <summary>Kind of a class marked with PluginAttribute; the panel loads only verifiers.</summary>
    public enum PluginType
    {
        Verifier
    }

    /// <summary>Marks a checkpoint node's tag in the verification panel.</summary>
    public interface IPlugin
    {
        PluginType Type { get; }
        object PluginInterface { get; }
        string Path { get; }
    }

    /// <summary>A class marked with PluginAttribute and one instance of it.</summary>
    public class Plugin : IPlugin
    {
        public Plugin(Type type)
        {
            var attribute = (PluginAttribute)Attribute.GetCustomAttribute(type, typeof(PluginAttribute));
            Type = attribute.Type;
            Path = type.FullName;
            PluginInterface = Activator.CreateInstance(type);
        }

        public PluginType Type { get; }
        public object PluginInterface { get; }
        public string Path { get; }
    }
}
