namespace Brarovo.Framework.UI.Common {

    /// <summary>
    /// Если класс реализует этот интерфейс, то у него будет контролироваться уникальность имени layout'a.
    /// Т.е. во первых, невозможно - создать два layout'a с одинаковыми именами, во вторых - переименовать layout в уже существующее имя.
    /// Если пользователь создаст другой layout с уже существующим именем, выведется сообщение с соответствующей ошибкой, и вернёт пользователя в окно ввода имени.
    /// Если пользователь переименует layout в уже существующее имя, выведется сообщение с соответствующей ошибкой, а имя останется прежним.
    /// </summary>
    public interface IBaseLayout {
        /// <summary>
        /// Name checked for uniqueness on create and rename; a duplicate on create returns to name
        /// entry, on rename keeps the old name.
        /// </summary>
        string UniqueLayoutName { get; set; }
    }
}
