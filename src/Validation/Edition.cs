namespace BluetoothProximity.Validation
{
    public class Edition
    {
        public string Name { get; private set; }

        /// <summary>
        /// Only the full edition carries a product id.
        /// </summary>
        public string ProductId { get; private set; }

        public Edition(string name, string productId)
        {
            this.Name = name;
            this.ProductId = productId;
        }
    }
}
