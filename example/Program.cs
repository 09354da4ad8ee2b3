using System;
using PELDEBEX.ServerCluster.License;

// Runs every job of MachineInfo on this machine and prints each result on a labelled line.
var machineInfo = MachineInfo.Create();
Console.WriteLine("Full machine string:   " + machineInfo.GetMachineStringFull());
try
{
    Console.WriteLine("Serial machine string: " + machineInfo.GetMachineString());
}
catch (ApplicationException e)
{
    Console.WriteLine("Serial machine string: refused: " + e.Message);
}
Console.WriteLine("Activation code:       " + machineInfo.GetActivationCode());
Console.WriteLine("Old activation code:   " + machineInfo.GetActivationCodeOld());
Console.WriteLine("MAC address:           " + machineInfo.GetMacAddress());
Console.WriteLine("MAC activation code:   " + machineInfo.GetActivationCodeByMacAddress());
