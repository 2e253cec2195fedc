namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// Режим поиска свойств объекта.
    /// </summary>
    /// <remarks>
    /// Предполагается, что режимы для одного класса свойств исключают друг друга (т.е.
    /// StringInclude - режим по умолчанию! Он должен быть всегда).
    /// </remarks>
    [System.Flags]
    public enum SearcherPropertyMode
    {
        // Строка

        /// <summary>
        /// Вхождение подстроки
        /// </summary>
        StringInclude = 1,

        /// <summary>
        /// Вхождение подстроки игнорируя все не цифровые символы
        /// </summary>
        /// <remarks>
        /// Например, "555434" найдется в строке "+7(555)-43-4", т.к. отбрасываются все не цифровые символы
        /// </remarks>
        StringDigitsInclude = 2,


        // Число

        /// <summary>
        /// Равенство
        /// </summary>
        DecimalEquals = 4,

        /// <summary>
        /// Начало числа совпадает с поисковой подстрокой
        /// </summary>
        DecimalStartsWith = 8,


        // Список

        /// <summary>
        /// Любой из элементов списка должен содержать подстроку.
        /// </summary>
        List = 16,

        /// <summary>
        /// Начало строки совпадает с поисковой подстрокой
        /// </summary>
        StringStartsWith = 32,

        /// <summary>
        /// Любой из телефонов должен содержать подстроку
        /// </summary>
        Phones = 64,


        // группы режимов

        /// <summary>
        /// Все режимы поиска строк.
        /// </summary>
        StringModes = StringInclude | StringDigitsInclude | Phones,

        /// <summary>
        /// Все режимы поиска чисел
        /// </summary>
        DecimalModes = DecimalEquals | DecimalStartsWith,

        /// <summary>
        /// Все режимы поиска.
        /// </summary>
        AllModes = StringInclude | StringDigitsInclude | DecimalEquals | DecimalStartsWith | StringStartsWith | Phones
    }
}
