namespace BluetoothProximity
{
    /// <summary>
    /// The change notification of EntityBase, for view models.
    /// </summary>
    public class ViewModelBase : EntityBase
    {
    }
}
