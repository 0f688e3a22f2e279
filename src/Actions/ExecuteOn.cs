namespace BluetoothProximity.Actions
{
    /// <summary>
    /// Whether an action runs when its device comes (Enter) or goes (Leave).
    /// </summary>
    public enum ExecuteOn
    {
        Enter,
        Leave
    }
}
