namespace QRCModuleInterface {

    /// <summary>
    /// Formats multiple values into language keys.
    /// </summary>
    /// <param name="vals">The values to format.</param>
    /// <param name="valStrings">The formatted values.</param>
    /// <returns>The language keys.</returns>
    public delegate string[] FormatMultiValueLvDelegate(object[] vals, out string[] valStrings);

    /// <summary>
    /// Formats a value into a language key.
    /// </summary>
    /// <param name="val">The value to format.</param>
    /// <param name="valString">The formatted value.</param>
    /// <returns>The language key.</returns>
    public delegate string FormatValueLvDelegate(object val, out string valString);
}
