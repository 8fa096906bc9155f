/*
 * A car of the player, known only by its id.
 */
namespace DynamicModels.Details
{
    public class PlayerCar
    {
        public int id { get; private set; }

        public PlayerCar(int id)
        {
            this.id = id;
        }
    }
}
