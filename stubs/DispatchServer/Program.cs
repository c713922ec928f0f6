// Stand-in for the dispatch server and the city driver portals, which can't be had here.
// Starts the stand-in alone: dotnet run --project stubs/DispatchServer -- --port 5080

DispatchServer.DispatchHost.Build(args).Run();
