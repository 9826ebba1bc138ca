// A spawner placed in the world as an item: the first to come in range brings the tutorial pick-up with it.
public class Spawner : Item
{
}
