/// <summary>
/// A mutable pair with public fields first and second.
/// </summary>
public class Tuple<T1, T2>
{
    public T1 first;
    public T2 second;
}
