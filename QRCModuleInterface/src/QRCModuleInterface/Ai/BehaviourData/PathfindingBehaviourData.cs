/*
 * Four integer weights set once by the constructor. PathfindingBehaviour draws a number from 0 to
 * 99 and walks these weights in the order shortest, easy, medium, hard to pick the kind of path.
 */
namespace QRCModuleInterface.Ai.BehaviourData
{
    public class PathfindingBehaviourData
    {
        public int UseShortestPath { get; private set; }
        public int UseEasyPath { get; private set; }
        public int UseMediumPath { get; private set; }
        public int UseHardPath { get; private set; }

        public PathfindingBehaviourData(int useShortestPath, int useEasyPath, int useMediumPath, int useHardPath)
        {
            UseShortestPath = useShortestPath;
            UseEasyPath = useEasyPath;
            UseMediumPath = useMediumPath;
            UseHardPath = useHardPath;
        }

    }
}
