// The start of the game: the engine's part, on the stand-ins in stubs/. See README.md.
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Host.Run(System.Console.In);
    }
}
