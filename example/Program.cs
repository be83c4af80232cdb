/*
 * Reads a product and a version from the command line, refreshes the version list, then prints
 * whether a newer version or subversion exists, both download links and the highest major version.
 */
using System;
using obmeno.VersionControl;

// Aufruf: dotnet run --project example -- PRODUKT VERSION
string csProdukt = args[0];
string csVersion = args[1];

// Runs before the queries so that they read the list this call may have just downloaded.
await CL_Check.CheckForUpdates();
Console.WriteLine("Neuere Version: " + CL_Check.CheckForNewVersion(csProdukt, csVersion, false));
Console.WriteLine("Neuere Unterversion: " + CL_Check.CheckForNewVersion(csProdukt, csVersion, true));
Console.WriteLine("Link der höchsten Version: " + CL_Check.GetDownloadLinkForHighestVersion(csProdukt));
Console.WriteLine("Link dieser Version: " + CL_Check.GetDownloadLink(csProdukt, csVersion));
Console.WriteLine("Höchste Hauptversion: " + CL_Check.GetHighestMajorVersion(csProdukt));
