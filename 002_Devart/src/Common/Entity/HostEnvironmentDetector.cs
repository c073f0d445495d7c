/*
 * Works out what kind of host process is running this code by matching the lowercased current
 * process name against a fixed set of tool names. For a dotnet host it also checks the entry
 * assembly name. GetHostKind caches the result in a static field and runs detection again only
 * while that field still equals HostKind.None.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Devart.Data.SQLite;

namespace Devart.Common.Entity
{
  internal static class HostEnvironmentDetector
  {
    private static HostKind hostKind;

    public static HostKind GetHostKind()
    {
      if (hostKind == HostKind.None)
        InitHostKind();
      return hostKind;
    }

    private static void InitHostKind()
    {
      string name = null;
      // Any failure reading the process name is treated as an ordinary, non-EF host instead of
      // being passed on to the caller.
      try
      {
        name = GetProcessName();
      }
      catch (Exception)
      {
        hostKind = HostKind.NotEF;
        return;
      }
      switch (name)
      {
        case "devenv":
        case "entitydeveloper":
        case "entitydeveloper.vshost":
          hostKind = HostKind.EntityDeveloper;
          break;
        case "edmgen":
        case "edmgen2":
          hostKind = HostKind.EdmGen;
          break;
        case "migrate":
        case "ef6":
          hostKind = HostKind.EF6;
          break;
        case "dotnet":
          hostKind = HostKind.dotnet;
          // The name dotnet alone doesn't say which tool is running, so the entry assembly name
          // narrows it. That name isn't lowercased, so the match is case-sensitive, and any
          // exception here leaves the result as dotnet.
          try
          {
            string entryAssemblyName = GetEntryAssemblyName();
            if (entryAssemblyName == "ef")
              hostKind = HostKind.EF;
            else if(entryAssemblyName == "ef6")
              hostKind = HostKind.EF6Tool;

          }
          catch
          {
          }
          break;
        default:
          // Any process name not listed above is an ordinary application.
          hostKind = HostKind.NotEF;
          break;
      }
    }

    private static string GetProcessName()
    {
      Process process = Process.GetCurrentProcess();
      string processName = process.ProcessName;
      if (String.IsNullOrEmpty(processName))
        processName = Path.GetFileNameWithoutExtension(process.MainModule.FileName).ToLowerInvariant();
      else
        processName = processName.ToLowerInvariant();

      return processName;
    }

    private static string GetEntryAssemblyName()
    {
      return Assembly.GetEntryAssembly().GetName().Name;
    }
  }
}
