namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory {
    /// <summary>
    ///     Defines the <see cref="IDataDictionaryFactoryId" />
    /// </summary>
    public interface IDataDictionaryFactoryId {
        /// <summary>
        /// Version string of the data dictionary the factory serves.
        /// </summary>
        string DataDictionaryVersion { get; }
    }
}
