namespace Graphics
{
    /// <summary>
    /// Key and value kept together, in the order they were added to a list.
    /// </summary>
    class Pair<K, V>
    {
        private K key;
        private V value;

        public Pair( K key, V value )
        {
            this.key = key;
            this.value = value;
        }

        public K Key()
        {
            return key;
        }
    }
}
