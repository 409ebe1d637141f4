// Stand-in for the COM interop assembly of Windows Script Host (wshom.ocx): a shortcut's target,
// read through Windows' own "WScript.Shell" object by late binding.
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; }
    }

    public class WshShell
    {
        class Shortcut : IWshShortcut
        {
            public string TargetPath { get; set; }
        }

        public object CreateShortcut(string path)
        {
            object shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell", true));
            object link = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { path });
            return new Shortcut { TargetPath = (string)link.GetType().InvokeMember("TargetPath", BindingFlags.GetProperty, null, link, null) };
        }
    }
}
