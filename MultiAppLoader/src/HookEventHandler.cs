/*
 * Declares the callback type that takes coordinates and a check flag.
 */
namespace MultiAppLoader
{
    public delegate bool HookEventHandler(int[] coord, bool check);        
}
