// Stand-in for the phone head: starts the app on the host platform and drives it as text over stdin.
using System;
using Host;

PoutryApps.Settings.APISettings.BaseUrl = Environment.GetEnvironmentVariable("POUTRY_API") ?? "http://localhost:5080/";
HostPlatform.Init();
HostPlatform.InvokeOnUi(() => HostPlatform.Start(new PoutryApps.App()));
new TextHost(Console.In, Console.IsInputRedirected).Run();
