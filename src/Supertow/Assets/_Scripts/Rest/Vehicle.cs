/// <summary>
/// Holds a vehicle's name, integer cost, and float max speed, acceleration, turning and turbo
/// capacity. The constructor sets all six fields, which stay publicly writable.
/// </summary>
public class Vehicle
{
    public string Name;
    public int Cost;
    public float MaxSpeed;
    public float Acceleration;
    public float Turning;
    public float TurboCapacity;

    public Vehicle(string name, int cost, float maxSpeed, float acceleration, float turning, float turboCapacity)
    {
        Name = name;
        Cost = cost;
        MaxSpeed = maxSpeed;
        Acceleration = acceleration;
        Turning = turning;
        TurboCapacity = turboCapacity;
    }
}
