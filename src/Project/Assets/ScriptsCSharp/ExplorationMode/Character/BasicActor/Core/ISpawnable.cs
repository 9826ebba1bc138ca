// Something the world spawns and despawns (actors, items).
public interface ISpawnable
{
}
