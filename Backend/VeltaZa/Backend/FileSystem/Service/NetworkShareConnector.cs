/*
 * Connects to a network share by running the net use command with optional credentials and returns
 * the result from ProcessRunner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Priravio.Core.Game;

namespace VeltaZa.Backend.FileSystem.Service;

internal class NetworkShareConnector
{
    public static async Task<Priravio.Core.Private.ProcessResult> ConnectAsync(string sharePath, NetworkShareCredential credential)
    {
        // A null sharePath is passed as an empty argument rather than being left out.
        List<string> list = new List<string> { "use", sharePath ?? "" };
        if (credential != null)
        {
            string username = credential.Username;
            // Credentials are added only for a non-empty username, and the password follows as its
            // own argument, empty when null.
            if (username != null && username.Length > 0)
            {
                list.Add("/user:" + credential.Username);
                list.Add(credential.Password ?? "");
            }
        }
        ProcessStartInfo psi = new ProcessStartInfo();
        psi.FileName = "net";
        // Each item goes into ArgumentList as a separate argument, so spaces in the path or
        // password need no manual quoting.
        AddArguments(list, psi);
        return await new ProcessRunner(psi, true, true).RunAsync();
    }

    private static void AddArguments(IEnumerable<string> arguments, ProcessStartInfo startInfo)
    {
        foreach (string argument in arguments)
        {
            startInfo.ArgumentList.Add(argument);
        }
    }
}
