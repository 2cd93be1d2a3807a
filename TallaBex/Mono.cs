/*
 * Static checks on the runtime and operating system, built on Environment.OSVersion.Platform plus
 * file and directory probes for cases that Platform alone does not tell apart.
 */
using System;
using System.IO;

namespace TallaBex
{
    // riconoscimento della piattaforma su cui gira il programma
    public static class Mono
    {
        public static bool IsRunningOnMono()
        {
            // The Mono.Runtime type exists only when running under Mono.
            return Type.GetType("Mono.Runtime") != null;
        }

        public static bool IsRunningOnWin()
        {
            // Any platform other than Unix or MacOSX counts as Windows.
            return Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX;
        }

        public static bool IsRunningOnMac()
        {
            // Mono su Mac si presenta come Unix
            return Environment.OSVersion.Platform == PlatformID.MacOSX || (Environment.OSVersion.Platform == PlatformID.Unix && Directory.Exists("/System/Library/CoreServices"));
        }

        public static bool IsRunningOnLinux()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix && !IsRunningOnMac();
        }

        public static bool IsRunningOnCentos7()
        {
            // Matches any file text that contains "release 7".
            return IsRunningOnLinux() && File.Exists("/etc/centos-release") && File.ReadAllText("/etc/centos-release").Contains("release 7");
        }
    }
}
