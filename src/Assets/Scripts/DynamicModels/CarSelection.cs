/*
 * Holds the player's current car id for the garage. The model is created on the first
 * DynamicModelManager.Get and shared from then on, and PreferStartWithCar switches it.
 */
using DynamicModels.Details;

namespace DynamicModels
{
    public class CarSelection
    {
        public int? currentCarId { get; private set; }

        // the garage starts with the first stage's car until another one is preferred
        public CarSelection()
        {
            currentCarId = CarServiceManager.GetFirstAvailableCar(1).id;
        }

        public bool hasCurrentCar
        {
            get { return currentCarId.HasValue; }
        }

        public PlayerCar visibleCar
        {
            // A new PlayerCar is built on each access.
            get { return hasCurrentCar ? new PlayerCar(currentCarId.Value) : null; }
        }

        public static void PreferStartWithCar(int carId)
        {
            DynamicModelManager.Get<CarSelection>().currentCarId = carId;
        }
    }
}
