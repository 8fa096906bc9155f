namespace DB.Meta
{
    // A car's base specs in the data, an upgrade's additions, or a car's specs with its installed upgrades.
    public class CarSpecs
    {
        public int carId { get; set; }
        public float rating { get; set; }
        public float topSpeed { get; set; }
        public float horsePower { get; set; }
        public float accel100 { get; set; }
        public float sideAccel { get; set; }
    }
}
