namespace Brarovo.Framework.WpfCommon.Converters
{
    /// <summary>
    /// Специальные форматы, предоставляемые обработчиком MoneyConverter
    /// </summary>
    public enum MoneyDisplayFormat {
        /// <summary>
        /// Настройки формата зависят от окружения выполнения процесса.
        /// Оригинальный механизм настройки.
        /// </summary>
        SettingsDefined,

        /// <summary>
        /// Заставляет представлять валюту без разделителей, но с буквенным
        /// обозначением денег явно.
        /// </summary>
        CurrencyRequired,

        /// <summary>
        /// Заставляет не учитывать символ валюты при преобразовании.
        /// </summary>
        NumbersOnly,

        /// <summary>
        /// Заставляет представлять валюту без буквенного обозначения, но с
        /// разделителями.
        /// </summary>
        FractionalPartRequired,

        /// <summary>
        /// Заставляет округлить десятичную дробь до целых.
        /// Использует <see cref="StringFormatWithSowingAsInArgument"/>,
        /// чтобы отображать значения без округления, а только после преобразования.
        /// </summary>
        RoundToInteger,

        /// <summary>
        /// Заставляет представлять валюту с буквенным обозначением и
        /// разделителями.
        /// </summary>
        CurrencyAndFractionalPartRequired,

        /// <summary>
        /// Заставляет округлить десятичную дробь до целых.
        /// Дополнительно использует <see cref="CurrencyRequired"/>,
        /// чтобы отображать значения с обозначением (новое поведение).
        /// Также дополнительно использует <see cref="StringFormatWithSowingAsInArgument"/>,
        /// чтобы отображать значения без округления, а только после преобразования.
        /// </summary>
        CurrencyRequiredRoundToInteger,

        /// <summary>
        /// Заставляет не учитывать символ валюты при преобразовании.
        /// Заставляет представлять валюту без буквенного обозначения, но с
        /// разделителями.
        /// </summary>
        NumbersOnlyFractionalPartRequired,

        /// <summary>
        /// Заставляет не учитывать символ валюты при преобразовании.
        /// Заставляет округлить десятичную дробь до целых.
        /// Использует <see cref="StringFormatWithSowingAsInArgument"/>,
        /// чтобы отображать значения без округления, а только после преобразования.
        /// </summary>
        NumbersOnlyRoundToInteger
    }
}
