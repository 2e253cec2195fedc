using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.DataTransferObjects;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Kitchen;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.PreliminaryOrders;
using Brarovo.Front.Api.Data.Print;
using Brarovo.Front.Api.Data.ProductStocks;
using Brarovo.Front.Api.Data.Search;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Data.Taxes;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Devices.ChequeTaskProcessor;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.RemotingHelpers;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Служба операций.
    /// </summary>
    public interface IOperationService
    {
        /// <summary>
        /// Возвращает учетные данные пользователя, пройдя аутентификацию по указанному ПИН-коду.
        /// </summary>
        /// <param name="pin">ПИН-код пользователя.</param>
        /// <returns>Учетные данные, с которыми можно обращаться к службе операций.</returns>
        /// <exception cref="InvalidUserException">Если пользователь с указанным ПИН-кодом не найден.</exception>
        [NotNull]
        ICredentials AuthenticateByPin([NotNull] string pin);


        /// <summary>
        /// Возвращает пользователя по учетным данным.
        /// </summary>
        /// <param name="credentials">Учетные данные, с которыми можно обращаться к службе операций.</param>
        /// <returns>Пользователь, которому были выданы учетные данные.</returns>
        /// <exception cref="InvalidCredentialsException">Если переданные учетные данные недействительны, пользователя
        /// не существует, либо пользователь заблокирован или уволен.</exception>
        [NotNull]
        IUser GetUser([NotNull] ICredentials credentials);

        /// <summary>
        /// Возвращает пользователя, работающего на терминале.
        /// </summary>
        [NotNull]
        IUser GetCurrentUser();

        /// <summary>
        /// Возвращает учетные данные, с которыми плагин обращается к службе операций от имени текущего пользователя.
        /// </summary>
        [NotNull]
        ICredentials GetDefaultCredentials();

        /// <summary>
        /// Вызывает <paramref name="edit"/> для заказа, открытого на экране редактирования.
        /// </summary>
        /// <returns>false, если открытого заказа нет.</returns>
        bool TryEditCurrentOrder([NotNull] Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> edit);

        /// <summary>
        /// Возвращает доставки, изменённые начиная с указанной <paramref name="revisionFrom">ревизии</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IDeliveryOrder> GetUpdatedDeliveryOrders(int revisionFrom);

        /// <summary>
        /// Возвращает время доставки для текущего терминала.
        /// </summary>
        [NotNull]
        ITerminalDeliveryDuration GetTerminalDeliveryDuration();

        /// <summary>
        /// Возвращает значение показывающее может ли тип скидки быть активным для доставки.
        /// </summary>
        [NotNull]
        bool IsActiveForDeliveries([NotNull]IDiscountType discountType);

        /// <summary>
        /// Высчитывает загрузку доставки для текущего терминала.
        /// </summary>
        [NotNull]
        IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload();

        /// <summary>
        /// Возвращает зал доставки
        /// </summary>
        [NotNull]
        IRestaurantSection GetDeliverySection();

        /// <summary>
        /// Возвращает true, если включена доставка
        /// </summary>
        [NotNull]
        bool IsDeliveryActive();

        /// <summary>
        /// Возвращает true, если включено подтверждение номера в доставке
        /// </summary>
        [NotNull]
        bool IsDeliveryConfirmationActive();

        /// <summary>
        /// Отменяет новый заказ на доставку
        /// </summary>
        void CancelNewDelivery([NotNull]ICredentials credentials, [NotNull] IDeliveryOrder delivery, [NotNull] IDeliveryCancelCause cancelCause);

        /// <summary>
        /// Изменяет мнение клиента относительно доставки.
        /// </summary>
        /// <param name="DeliveryId">Идентификтор доставки</param>
        /// <param name="OpinionComment">Коментарий</param>
        /// <param name="Marks">Оценки по вопросам</param>
        void ChangeDeliveryOpinion(System.Guid DeliveryId, string OpinionComment, IDictionary<System.Guid, int> Marks);

        ///<summary>
        /// Возвращает идентификатор текущей рабочей станции.
        ///</summary>
        [NotNull]
        Guid GetAgentId();

        /// <summary>
        /// Возвращает группу терминалов к которой принадлежит текущий терминал.
        /// </summary>
        [NotNull]
        ITerminalsGroup GetHostTerminalsGroup();

        /// <summary>
        /// Возвращает текущий терминал.
        /// </summary>
        [NotNull]
        IHostTerminal GetHostTerminal();

        /// <summary>
        /// Возвращает список точек продаж доступных на текущем терминале.
        /// </summary>
        [NotNull]
        IReadOnlyList<IPointOfSale> GetHostTerminalPointsOfSale();

        /// <summary>
        /// Возвращает культуру, установленную на текущем терминале.
        /// </summary>
        [NotNull]
        CultureInfo GetHostTerminalCultureInfo();

        /// <summary>
        /// Возвращает ресторан на котором был запущен плагин.
        /// </summary>
        [NotNull]
        IRestaurant GetHostRestaurant();

        /// <summary>
        /// Возвращает настройки доставки для ресторана на котором был запущен плагин.
        /// </summary>
        [NotNull]
        IDeliverySettings GetHostDeliverySettings();

        /// <summary>
        /// Возвращает неудаленные заказы ресторана или пустой список, если заказов нет.
        /// </summary>
        [NotNull]
        IReadOnlyList<IOrder> GetOrders();

        /// <summary>
        /// Возвращает заказ по его <paramref name="id">идентификатору</paramref>.
        /// </summary>
        [NotNull]
        IOrder GetOrderById(Guid id);

        /// <summary>
        /// Возвращает заказ по его <paramref name="id">идентификатору</paramref> или null, если такой заказ не найден.
        /// </summary>
        [CanBeNull]
        IOrder TryGetOrderById(Guid id);

        /// <summary>
        /// Получить дополнительные данные заказа по ключу с указанием <paramref name="orderId">идентификатора заказа</paramref>.
        /// </summary>
        [CanBeNull]
        string TryGetOrderExternalDataByKey(Guid orderId, string key);

        /// <summary>
        /// Возвращает список всех активных типов удалений.
        /// </summary>
        /// <returns>Список типов удалений.</returns>
        [NotNull]
        IReadOnlyList<IRemovalType> GetActiveRemovalTypes();

        /// <summary>
        /// Возвращает список подходящих типов донорских платежей для указанного <paramref name="order">заказа</paramref>.
        /// </summary>
        /// <param name="order">Заказ, для которого необходимо подобрать типы донорских платежей.</param>
        /// <returns>Список типов донорских платежей, которые совместимы с указанным заказом.</returns>
        IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith([NotNull] IOrder order);

        /// <summary>
        /// Возвращает список продуктов (включая модификаторы) из меню текущей конфигурации.
        /// </summary>
        /// <returns>Список активных продуктов.</returns>
        [NotNull]
        [Obsolete("Use GetActiveProducts instead to get active products or GetAllProducts to get all (both active and inactive) products.")]
        IReadOnlyList<IProduct> GetProducts();

        /// <summary>
        /// Возвращает список активных продуктов (включая модификаторы) из меню текущей конфигурации.
        /// </summary>
        /// <returns>Список активных продуктов.</returns>
        [NotNull]
        IReadOnlyList<IProduct> GetActiveProducts();

        /// <summary>
        /// Возвращает список неактивных продуктов из меню текущей конфигурации.
        /// </summary>
        /// <returns>Список неактивных продуктов.</returns>
        [NotNull]
        [Obsolete("Use GetAllProducts instead to get all active and inactive products.")]
        IReadOnlyList<IProduct> GetInactiveProducts();

        /// <summary>
        /// Возвращает список всех продуктов (включая модификаторы) из меню текущей конфигурации.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProduct> GetAllProducts();

        /// <summary>
        /// Возвращает иерархическое представление меню
        /// </summary>
        [NotNull]
        HierarchicalMenu GetHierarchicalMenu();

        /// <summary>
        /// Возвращает страницы быстрого меню указанного <paramref name="restaurantSection">зала</paramref>
        /// и <paramref name="dayOfWeek">дня недели</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IQuickMenuPage> GetQuickMenu([NotNull] IRestaurantSection restaurantSection, DayOfWeek dayOfWeek);

        /// <summary>
        /// Возвращает изображение продукта <paramref name="product">указанного продукта</paramref>.
        /// </summary>
        [CanBeNull]
        byte[] GetProductMenuImage([NotNull] IProduct product);

        /// <summary>
        /// Возвращает изображение группы продуктов <paramref name="productGroup">указанной группы продуктов</paramref>.
        /// </summary>
        [CanBeNull]
        byte[] GetProductGroupMenuImage([NotNull] IProductGroup productGroup);

        /// <summary>
        /// Возвращает остаток всех лимитированных продуктов.
        /// </summary>
        [NotNull]
        Dictionary<IProduct, decimal> GetProductsRemainingAmounts();

        /// <summary>
        /// Возвращает true, если продажа указанного продукта ограничена.
        /// </summary>
        bool IsProductSellingRestricted([NotNull] IProduct product);

        /// <summary>
        /// Возвращает цену продукта.
        /// </summary>
        /// <param name="product">Продукт - фиксированного или открытого типа</param>
        /// <param name="productSize">Размер продукта. Может быть null.</param>
        /// <param name="priceCategory">Ценовая категория, в которой рассматривается продукт. Может быть null.</param>
        /// <param name="pricingTime">Время для расчёта цены продукта</param>
        /// <returns>Цена продукта.</returns>
        /// <exception cref="InvalidOperationException">
        /// Выбрасывается если по каким-либо причинам невозможно получить цену на указанное время.
        /// </exception>
        decimal GetPrice(IProduct product, [CanBeNull] IProductSize productSize, [CanBeNull] IPriceCategory priceCategory, DateTime pricingTime);

        /// <summary>
        /// Возвращает все улицы ресторана или пустой список, если улиц нет.
        /// </summary>
        [Obsolete("Use SearchStreets method for effective application-side search. Transferring all streets for plugin-side filtering may nagatively affect performance.")]
        [NotNull]
        IReadOnlyList<IStreet> GetAllStreets();

        /// <summary>
        /// Возвращает все активные улицы ресторана или пустой список, если улиц нет.
        /// </summary>
        [Obsolete("Use SearchStreets method for effective application-side search. Transferring all streets for plugin-side filtering may nagatively affect performance.")]
        [NotNull]
        IReadOnlyList<IStreet> GetActiveStreets();

        /// <summary>
        /// Поиск улиц по указанной строке.
        /// </summary>
        /// <param name="query">Строка для поиска.</param>
        /// <param name="searchType">Тип поиска.</param>
        /// <param name="fields">Поля, в которых производится поиск.</param>
        /// <param name="cities">Список городов, в которых выполняется поиск. Если пустой или равен null, ищет во всех городах.</param>
        /// <returns>Результащий список улиц.</returns>
        [NotNull]
        IReadOnlyList<IStreet> SearchStreets([NotNull] string query, SearchType searchType = SearchType.Prefix, StreetFields fields = StreetFields.Name, [CanBeNull] IReadOnlyList<ICity> cities = null);

        /// <summary>
        /// Поиск клиентов по указанной строке.
        /// </summary>
        /// <param name="query">Строка для поиска.</param>
        /// <param name="searchType">Тип поиска.</param>
        /// <param name="fields">Поля, в которых производится поиск.</param>
        /// <returns>Результащий список клиентов.</returns>
        [NotNull]
        IReadOnlyList<IClient> SearchClients([NotNull] string query, SearchType searchType = SearchType.Prefix, ClientFields fields = ClientFields.All);

        /// <summary>
        /// Возвращает список размеров для указанных весов/объемов <paramref name="productScale">продукта</paramref>.
        /// </summary>
        /// <param name="productScale">Вес/объем продукта, список размеров для которого должен быть возвращен.</param>
        /// <returns>Список размеров для указанного вес/объем продукта.</returns>
        [NotNull]
        IReadOnlyList<IProductSize> GetProductScaleSizes([NotNull] IProductScale productScale);

        /// <summary>
        /// Возвращает список доставок, включая и выбранную, имеющих один и тот же номер телефона заказчика.
        /// </summary>
        /// <param name="delivery">Доставка.</param>
        /// <returns>Список доставок, имеющих один и тот же номер телефона заказчика, включая и выбранную, или пустой список, если таковых нет.</returns>
        [NotNull]
        IReadOnlyList<IDeliveryOrder> GetRelatedDeliveryOrders([NotNull] IDeliveryOrder delivery);

        /// <summary>
        /// Возвращает залы, существующие в конфигурации.
        /// </summary>
        /// <returns>Список залов.</returns>
        [NotNull]
        IReadOnlyList<IRestaurantSection> GetRestaurantSections();

        /// <summary>
        /// Передает все внесенные изменения на сервер и возвращает результаты их рассмотрения.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="editSession">Данные для сохранения.</param>
        /// <returns>Объект, содержащий информацию об обработке переданной сессии.</returns>
        [NotNull]
        ISubmittedEntities SubmitChanges([NotNull] ICredentials credentials, [NotNull] IEditSession editSession);

        /// <summary>
        /// Создает новый объект <see cref="IEditSession"/> и возвращает его.
        /// </summary>
        [NotNull]
        IEditSession CreateEditSession();

        /// <summary>
        /// Добавляет сообщение об ошибке.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddErrorMessage([NotNull] string message, [NotNull] string sender);

        /// <summary>
        /// Добавляет сообщение об ошибке.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <param name="timeout">Указывает время, после которого сообщение будет автоматически скрыто. Если нет, сообщение показывается до закрытия пользователем.</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddErrorMessage([NotNull] string message, [NotNull] string sender, TimeSpan? timeout);

        /// <summary>
        /// Добавляет предупреждающее сообщение.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddWarningMessage([NotNull] string message, [NotNull] string sender);

        /// <summary>
        /// Добавляет сообщение о предупреждении.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <param name="timeout">Указывает время, после которого сообщение будет автоматически скрыто. Если нет, сообщение показывается до закрытия пользователем.</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddWarningMessage([NotNull] string message, [NotNull] string sender, TimeSpan? timeout);

        /// <summary>
        /// Добавляет информационное сообщение.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddNotificationMessage([NotNull] string message, [NotNull] string sender);

        /// <summary>
        /// Добавляет информационное сообщение.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="sender">Имя отправителя (будет показано пользователю в сообщении).</param>
        /// <param name="timeout">Указывает время, после которого сообщение будет автоматически скрыто. Если нет, сообщение показывается до закрытия пользователем.</param>
        /// <exception cref="ArgumentNullException">Если <paramref name="message"/> или <paramref name="sender"/> отсутствует.</exception>
        void AddNotificationMessage([NotNull] string message, [NotNull] string sender, TimeSpan? timeout);

        /// <summary>
        /// Печатает указанные в <paramref name="orderItems">указанном списке</paramref> продукты в
        /// указанном <paramref name="order">заказе</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, продукты которого должны быть напечатаны.</param>
        /// <param name="orderItems">Список продуктов, которые должны быть напечатаны.</param>
        void PrintOrderItems([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IReadOnlyList<IOrderCookingItem> orderItems);

        /// <summary>
        /// Печатает чек по предварительному счету из указанного <paramref name="order">заказа</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, предварительный счет/чек из которого должен быть напечатан.</param>
        /// <param name="printerSelectionMode">Режим выбора принтера для вывода чека.</param>
        void PrintBillCheque([NotNull] ICredentials credentials, [NotNull] IOrder order, PrinterSelectionMode printerSelectionMode = PrinterSelectionMode.Default);

        /// <summary>
        /// Печатает чек по предварительному счету из указанного <paramref name="order">заказа</paramref> и
        /// возвращает текст чека.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, предварительный счет/чек из которого должен быть напечатан.</param>
        /// <param name="tapeWidth">Ширина ленты принтера чеков. Текст будет разбит на строки указанной длины.</param>
        /// <returns>Текст предварительного чека.</returns>
        [NotNull]
        string BillOrder([NotNull] ICredentials credentials, [NotNull] IOrder order, int tapeWidth);

        /// <summary>
        /// Выполняет отмену (удаление) предварительного счета (отпечатанного с использованием
        /// метода <see cref="PrintBillCheque"/>) по указанному <paramref name="order">заказу</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, предварительный счет которого требуется отменить.</param>
        void CancelBill([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Начинает приготовление блюд указанной <paramref name="course">подачи</paramref> в
        /// указанном <paramref name="order">заказе</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, продукты которого должны быть отправлены на приготовление.</param>
        /// <param name="course">Подача, продукты которой должны быть отправлены на приготовление.</param>
        void StartCourseCooking([NotNull] ICredentials credentials, [NotNull] IOrder order, OrderItemCourse course);

        /// <summary>
        /// Начинает приготовление указанных <paramref name="products">продуктов</paramref> из указанного
        /// <paramref name="order">заказа</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, продукты которого должны быть отправлены на приготовление.</param>
        /// <param name="products">Продукты, которые должны быть отправлены на приготовление.</param>
        void StartProductsCooking([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IReadOnlyList<IOrderCookingItem> products);

        /// <summary>
        /// Печатает указанный <paramref name="banquet">банкет</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="banquet">Банкет, который должен быть напечатан.</param>
        void PrintBanquet([NotNull] ICredentials credentials, [NotNull] IReserve banquet);

        /// <summary>
        /// Печатает чек бронирования указанного <paramref name="reserve">резерва</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="reserve">Резерв, чек бронирования которого должен быть напечатан.</param>
        void PrintTableReservedCheque([NotNull] ICredentials credentials, [NotNull] IReserve reserve);

        /// <summary>
        /// Оплачивает указанный <paramref name="order">заказ</paramref> указанной суммой <paramref name="sum"/>
        /// с использованием указанного <paramref name="paymentType">типа оплаты</paramref> с последующей
        /// выплатой на пользователя.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, который должен быть оплачен.</param>
        /// <param name="sum">Сумма, которой должен быть оплачен заказ.</param>
        /// <param name="paymentType">Тип оплаты, который должен использоваться.</param>
        void PayOrderAndPayOutOnUser([NotNull] ICredentials credentials, [NotNull] IOrder order,
                                     [NotNull] IPaymentType paymentType, decimal sum);

        /// <summary>
        /// Проводит закрытый счет по заказу на основании переданных в заказ параметров оплаты.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, по которому формируется закрытый счет.</param>
        void PayOrder([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Разделяет указанный заказ между кассами.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, который требуется разделить.</param>
        /// <returns>Список заказов, полученных в результате разделения.</returns>
        /// <exception cref="ArgumentNullException">Когда <paramref name="credentials"/> или <paramref name="order"/> равны null.</exception>
        [NotNull]
        IReadOnlyList<IOrder> SplitOrderBetweenCashRegisters([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Определяет, нужно ли разделить указанный заказ перед оплатой.
        /// </summary>
        /// <param name="order">Заказ, для которого может понадобиться разделение перед оплатой.</param>
        /// <returns>Результаты определения, которые могут включать:
        /// 1) необходимость разделения;
        /// 2) варианты, по которым может быть разделен заказ.
        /// </returns>
        /// <exception cref="ArgumentNullException">Когда <paramref name="order"/> равен null.</exception>
        [NotNull]
        CheckSplitResultDto NeedToSplitOrderBeforePayment([NotNull] IOrder order);

        /// <summary>
        /// Возвращает список типов оплаты, доступных для оплаты на выдачу на пользователя.
        /// </summary>
        /// <returns>Список, состоящий из типов оплаты.</returns>
        [NotNull]
        IReadOnlyList<IPaymentType> GetPaymentTypesToPayOutOnUser();

        /// <summary>
        /// Проверяет, имеет ли пользователь право изменять указанный <paramref name="order">заказ</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, который проверяется.</param>
        /// <returns>Если истина, пользователь может изменять указанный заказ, если ложь, то не может.</returns>
        bool CheckCanEditOrder([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Отправляет запрос на сервер, чтобы проверить действующие ограничения на продажу всех указанных продуктов.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="productsAndAmount">Продукты, ограничения на продажу которых требуется проверить, и их количество.</param>
        /// <returns>Результат: достигнуты ли ограничения, и если да, то какие.</returns>
        ProductsSellingRestrictions CheckProductsSellingRestrictions([NotNull] ICredentials credentials,
            Dictionary<IProduct, decimal> productsAndAmount);

        /// <summary>
        /// Регистрирует указанный платежный драйвер на соответствующем процессоре платежей. Изменения
        /// будут действовать только до тех пор, пока существует возвращаемый объект <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="paymentProcessor">Процессор платежей, на котором должен быть зарегистрирован указанный драйвер.</param>
        /// <param name="canProcessPaymentReturnWithoutOrder">Можно ли возвращать средства без заказа</param>
        /// <returns>Объект, освобождение которого инициирует вызов метода отмены регистрации.</returns>
        [NotNull]
        IDisposable RegisterPaymentSystem([NotNull] IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder = false);

        /// <summary>
        /// Регистрирует указанную фабрику, предоставляющую доступ к информации по ККМ. Изменения
        /// будут действовать только до тех пор, пока существует возвращаемый объект <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="cashRegisterFactory">Фабрика ККМ, которую следует зарегистрировать в процессоре чеков на ККМ.</param>
        /// <returns>Объект, освобождение которого инициирует вызов метода отмены регистрации.</returns>
        [NotNull]
        IDisposable RegisterCashRegisterFactory([NotNull] ICashRegisterFactory cashRegisterFactory);

        /// <summary>
        /// Регистрирует указанную фабрику, предоставляющую доступ к весам. Изменения
        /// будут действовать только до тех пор, пока существует возвращаемый объект <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="scaleFactory">Фабрика весов, которую следует привязать к весовому оборудованию.</param>
        /// <returns>Объект, освобождение которого инициирует вызов метода отмены регистрации фабрики.</returns>
        [NotNull]
        IDisposable RegisterScaleFactory([NotNull] IScaleFactory scaleFactory);

        /// <summary>
        /// Регистрирует указанный обработчик задач печати чеков на ККМ. Изменения
        /// будут действовать только до тех пор, пока существует возвращаемый объект <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="chequeTaskProcessor">Обработчик, который следует зарегистрировать в процессоре чеков на ККМ.</param>
        /// <returns>Объект, освобождение которого инициирует вызов метода отмены регистрации обработчика.</returns>
        [NotNull]
        IDisposable RegisterChequeTaskProcessor([NotNull] IChequeTaskProcessor chequeTaskProcessor);

        /// <summary>
        /// Возвращает, может ли продукт быть оплачен указанным типом оплаты.
        /// </summary>
        /// <param name="product">Продукт, доступность которого нужно проверить.</param>
        /// <param name="paymentType">Тип оплаты, для которого проверяется продукт.</param>
        /// <returns>Если истина, продукт может быть оплачен указанным типом оплаты.</returns>
        bool CanProductBePaidWithPaymentType([NotNull] IProduct product, [NotNull] IPaymentType paymentType);

        /// <summary>
        /// Удаляет указанный <paramref name="order">заказ</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, который должен быть удален.</param>
        void DeleteOrder([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Отменяет указанный <paramref name="reserve">резерв</paramref> по указанной <paramref name="reason">причине</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="reserve">Резерв, который должен быть отменен.</param>
        /// <param name="reason">Причина отмены.</param>
        void CancelReserve([NotNull] ICredentials credentials, [NotNull] IReserve reserve, ReserveCancelReason reason);

        /// <summary>
        /// Возвращает <c>true</c>, если на всех кассах открыты кассовые смены.
        /// </summary>
        [NotNull]
        bool IsAllCafeSessionsOpen();

        /// <summary>
        /// Возвращает <c>true</c>, если используется конфигурация с несколькими ККМ.
        /// </summary>
        [NotNull]
        bool IsMultiCashRegisterConfiguration();

        /// <summary>
        /// Возвращает продукты заказа, ранжированные и разложенные в группы согласно уровня приоритета
        /// приготовления и схемы печати групп продуктов, которые могут быть использованы для печати.
        /// </summary>
        [NotNull]
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> GetOrderItemProductGroups([NotNull] IOrder order);

        /// <summary>
        /// Возвращает список предварительных заказов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IPreliminaryOrder> GetPreliminaryOrders();

        /// <summary>
        /// Возвращает предварительный заказ по его <paramref name="id">идентификатору</paramref>.
        /// </summary>
        [NotNull]
        IPreliminaryOrder GetPreliminaryOrderById(Guid id);

        /// <summary>
        /// Возвращает предварительный заказ по его <paramref name="id">идентификатору</paramref> или
        /// null, если такой предварительный заказ не найден.
        /// </summary>
        [CanBeNull]
        IPreliminaryOrder TryGetPreliminaryOrderById(Guid id);

        /// <summary>
        /// Создает предварительный заказ.
        /// </summary>
        /// <param name="number">Номер заказа.</param>
        /// <param name="originName">Имя источника.</param>
        /// <param name="products">Список продуктов.</param>
        /// <returns>Только что созданный предварительный заказ.</returns>
        [NotNull]
        IPreliminaryOrder CreatePreliminaryOrder([CanBeNull] string number, [CanBeNull] string originName, [NotNull] IReadOnlyList<PreliminaryOrderItemProduct> products);

        /// <summary>
        /// Удаляет предварительный заказ.
        /// </summary>
        /// <param name="order">Указанный предварительный заказ.</param>
        void DeletePreliminaryOrder([NotNull] IPreliminaryOrder order);

        /// <summary>
        /// Изменяет предварительный заказ.
        /// </summary>
        /// <param name="order">Указанный предварительный заказ.</param>
        /// <param name="newNumber">Новый номер заказа.</param>
        /// <param name="newOriginName">Новое имя источника.</param>
        /// <param name="newProducts">Новый список продуктов.</param>
        void ChangePreliminaryOrder([NotNull] IPreliminaryOrder order, [CanBeNull] string newNumber, [CanBeNull] string newOriginName, [NotNull] IReadOnlyList<PreliminaryOrderItemProduct> newProducts);

        /// <summary>
        /// Включает экран предварительных заказов.
        /// </summary>
        void EnablePreliminaryOrdersScreen();

        /// <summary>
        /// Поиск карты лояльности по номеру.
        /// </summary>
        [CanBeNull]
        IDiscountCard SearchDiscountCardByNumber([NotNull] string cardNumber);

        /// <summary>
        /// Добавляет карту лояльности.
        /// </summary>
        /// <param name="cardNumber">Номер карты лояльности.</param>
        /// <param name="ownerName">Имя владельца карты лояльности.</param>
        /// <param name="priceCategory">Ценовая категория, связанная с картой, может быть null.</param>
        /// <param name="discountType">Тип скидки, связанный с картой, может быть null.</param>
        /// <returns>Созданный объект карты лояльности</returns>
        [NotNull]
        IDiscountCard CreateDiscountCard([NotNull] string cardNumber, [NotNull] string ownerName, [CanBeNull] IPriceCategory priceCategory,
            [CanBeNull] IDiscountType discountType);

        /// <summary>
        /// Обновляет карту лояльности.
        /// </summary>
        /// <param name="id">Идентификатор обновляемой карты лояльности.</param>
        /// <param name="cardNumber">Номер карты лояльности.</param>
        /// <param name="ownerName">Имя владельца карты лояльности.</param>
        /// <param name="priceCategory">Ценовая категория, связанная с картой, может быть null.</param>
        /// <param name="cardDiscountType">Тип скидки, связанный с картой, может быть null.</param>
        /// <returns>Обновлённый объект карты лояльности.</returns>
        [NotNull]
        IDiscountCard UpdateDiscountCard(Guid id, [NotNull] string cardNumber, [NotNull] string ownerName, [CanBeNull] IPriceCategory priceCategory,
            [CanBeNull] IDiscountType cardDiscountType);

        /// <summary>
        /// Позволяет добавить клиента к заказу. Если по каким-то причинам добавление невозможно - вернет false.
        /// </summary>
        bool AddClientToOrder([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IClient client);

        /// <summary>
        /// Позволяет удалить клиента из заказа. Если по каким-то причинам удаление невозможно - вернет false.
        /// </summary>
        bool RemoveOrderClient([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IClient client);

        /// <summary>
        /// Возвращает список активных для процессора типов оплаты.
        /// </summary>
        /// <param name="processor">Процессор, инициирующий запрос.</param>
        /// <returns>Список активных типов оплаты для данного процессора.</returns>
        [NotNull]
        IReadOnlyList<IPaymentType> GetActivePaymentTypes([NotNull] IExternalPaymentProcessor processor);

        /// <summary>
        /// Получить настройки выборочной скидки
        /// </summary>
        [CanBeNull]
        ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings([NotNull] IOrder Order, [NotNull] IDiscountItem DiscountItem);

        /// <summary>
        /// Получить применённые скидки заказа
        /// </summary>
        [NotNull]
        IReadOnlyList<IAppliedDiscountItem> GetOrderAppliedDiscounts([NotNull] IOrder Order);

        /// <summary>
        /// Возвращает пользователя по <paramref name="id">id пользователя</paramref>
        /// </summary>
        [CanBeNull]
        IUser TryGetUserById(System.Guid id);

        #region GetXXXById methods

        /// <summary>
        /// Возвращает пользователя по <paramref name="id">id пользователя</paramref>
        /// </summary>
        [NotNull]
        IUser GetUserById(System.Guid id);

        /// <summary>
        /// Возвращает стол по <paramref name="id">id стола</paramref>
        /// </summary>
        [CanBeNull]
        ITable TryGetTableById(System.Guid id);

        /// <summary>
        /// Возвращает стол по <paramref name="id">id стола</paramref>
        /// </summary>
        [NotNull]
        ITable GetTableById(System.Guid id);

        /// <summary>
        /// Возвращает схему столов по <paramref name="id">id схемы</paramref>
        /// </summary>
        [CanBeNull]
        ISectionSchema TryGetSectionSchemaById(System.Guid id);

        /// <summary>
        /// Возвращает схему столов по <paramref name="id">id схемы</paramref>
        /// </summary>
        [NotNull]
        ISectionSchema GetSectionSchemaById(System.Guid id);

        /// <summary>
        /// Возвращает концепцию по <paramref name="id">id концепции</paramref>
        /// </summary>
        [CanBeNull]
        IConception TryGetConceptionById(System.Guid id);

        /// <summary>
        /// Возвращает концепцию по <paramref name="id">id концепции</paramref>
        /// </summary>
        [NotNull]
        IConception GetConceptionById(System.Guid id);

        /// <summary>
        /// Возвращает точку продаж по <paramref name="id">id точки продаж</paramref>
        /// </summary>
        [CanBeNull]
        IPointOfSale TryGetPointOfSaleById(System.Guid id);

        /// <summary>
        /// Возвращает точку продаж по <paramref name="id">id точки продаж</paramref>
        /// </summary>
        [NotNull]
        IPointOfSale GetPointOfSaleById(System.Guid id);

        /// <summary>
        /// Возвращает типа заказа по <paramref name="id">id типа заказа</paramref>
        /// </summary>
        [CanBeNull]
        IOrderType TryGetOrderTypeById(System.Guid id);

        /// <summary>
        /// Возвращает типа заказа по <paramref name="id">id типа заказа</paramref>
        /// </summary>
        [NotNull]
        IOrderType GetOrderTypeById(System.Guid id);

        /// <summary>
        /// Возвращает продукт по <paramref name="id">id продукта</paramref>
        /// </summary>
        [CanBeNull]
        IProduct TryGetProductById(System.Guid id);

        /// <summary>
        /// Возвращает продукт по <paramref name="id">id продукта</paramref>
        /// </summary>
        [NotNull]
        IProduct GetProductById(System.Guid id);

        /// <summary>
        /// Возвращает группу по <paramref name="id">id группы</paramref>
        /// </summary>
        [CanBeNull]
        IProductGroup TryGetProductGroupById(System.Guid id);

        /// <summary>
        /// Возвращает группу по <paramref name="id">id группы</paramref>
        /// </summary>
        [NotNull]
        IProductGroup GetProductGroupById(System.Guid id);

        /// <summary>
        /// Возвращает категорию по <paramref name="id">id категории</paramref>
        /// </summary>
        [CanBeNull]
        IProductCategory TryGetProductCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает категорию по <paramref name="id">id категории</paramref>
        /// </summary>
        [NotNull]
        IProductCategory GetProductCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает вес/объем продукта по <paramref name="id">id продукта</paramref>
        /// </summary>
        [CanBeNull]
        IProductScale TryGetProductScaleById(System.Guid id);

        /// <summary>
        /// Возвращает вес/объем продукта по <paramref name="id">id продукта</paramref>
        /// </summary>
        [NotNull]
        IProductScale GetProductScaleById(System.Guid id);

        /// <summary>
        /// Возвращает размер продукта по <paramref name="id">id размера продукта</paramref>
        /// </summary>
        [CanBeNull]
        IProductSize TryGetProductSizeById(System.Guid id);

        /// <summary>
        /// Возвращает размер продукта по <paramref name="id">id размера продукта</paramref>
        /// </summary>
        [NotNull]
        IProductSize GetProductSizeById(System.Guid id);

        /// <summary>
        /// Возвращает шаблон блюда по <paramref name="id">id шаблона блюда</paramref>
        /// </summary>
        [CanBeNull]
        ICompoundItemTemplate TryGetCompoundItemTemplateById(System.Guid id);

        /// <summary>
        /// Возвращает шаблон блюда по <paramref name="id">id шаблона блюда</paramref>
        /// </summary>
        [NotNull]
        ICompoundItemTemplate GetCompoundItemTemplateById(System.Guid id);

        /// <summary>
        /// Возвращает тип удаления по <paramref name="id">id типа удаления</paramref>
        /// </summary>
        [CanBeNull]
        IRemovalType TryGetRemovalTypeById(System.Guid id);

        /// <summary>
        /// Возвращает тип удаления по <paramref name="id">id типа удаления</paramref>
        /// </summary>
        [NotNull]
        IRemovalType GetRemovalTypeById(System.Guid id);

        /// <summary>
        /// Возвращает доставочный заказ по <paramref name="id">id доставочного заказа</paramref>
        /// </summary>
        [CanBeNull]
        IDeliveryOrder TryGetDeliveryOrderById(System.Guid id);

        /// <summary>
        /// Возвращает доставочный заказ по <paramref name="id">id доставочного заказа</paramref>
        /// </summary>
        [NotNull]
        IDeliveryOrder GetDeliveryOrderById(System.Guid id);

        /// <summary>
        /// Возвращает ценовую категорию по <paramref name="id">id ценовой категории</paramref>
        /// </summary>
        [CanBeNull]
        IPriceCategory TryGetPriceCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает ценовую категорию по <paramref name="id">id ценовой категории</paramref>
        /// </summary>
        [NotNull]
        IPriceCategory GetPriceCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает тип скидки по <paramref name="id">id типа скидки</paramref>
        /// </summary>
        [CanBeNull]
        IDiscountType TryGetDiscountTypeById(System.Guid id);

        /// <summary>
        /// Возвращает тип скидки по <paramref name="id">id типа скидки</paramref>
        /// </summary>
        [NotNull]
        IDiscountType GetDiscountTypeById(System.Guid id);

        /// <summary>
        /// Возвращает карту лояльности по <paramref name="id">id карты лояльности</paramref>
        /// </summary>
        [CanBeNull]
        IDiscountCard TryGetDiscountCardById(System.Guid id);

        /// <summary>
        /// Возвращает карту лояльности по <paramref name="id">id карты лояльности</paramref>
        /// </summary>
        [NotNull]
        IDiscountCard GetDiscountCardById(System.Guid id);

        /// <summary>
        /// Возвращает заказ на кухне по <paramref name="id">id заказа на кухне</paramref>
        /// </summary>
        [CanBeNull]
        IKitchenOrder TryGetKitchenOrderById(System.Guid id);

        /// <summary>
        /// Возвращает заказ на кухне по <paramref name="id">id заказа на кухне</paramref>
        /// </summary>
        [NotNull]
        IKitchenOrder GetKitchenOrderById(System.Guid id);

        /// <summary>
        /// Возвращает список остатков продуктов по <paramref name="id">id списка</paramref>
        /// </summary>
        [CanBeNull]
        IProductStocksList TryGetProductStocksListById(System.Guid id);

        /// <summary>
        /// Возвращает список остатков продуктов по <paramref name="id">id списка</paramref>
        /// </summary>
        [NotNull]
        IProductStocksList GetProductStocksListById(System.Guid id);

        /// <summary>
        /// Возвращает причину отмены доставки по <paramref name="id">id причины отмены доставки</paramref>
        /// </summary>
        [CanBeNull]
        IDeliveryCancelCause TryGetDeliveryCancelCauseById(System.Guid id);

        /// <summary>
        /// Возвращает причину отмены доставки по <paramref name="id">id причины отмены доставки</paramref>
        /// </summary>
        [NotNull]
        IDeliveryCancelCause GetDeliveryCancelCauseById(System.Guid id);

        /// <summary>
        /// Возвращает бронь по <paramref name="id">id брони</paramref>
        /// </summary>
        [CanBeNull]
        IReserve TryGetReserveById(System.Guid id);

        /// <summary>
        /// Возвращает бронь по <paramref name="id">id брони</paramref>
        /// </summary>
        [NotNull]
        IReserve GetReserveById(System.Guid id);

        /// <summary>
        /// Возвращает регион по <paramref name="id">id региона</paramref>
        /// </summary>
        [CanBeNull]
        IRegion TryGetRegionById(System.Guid id);

        /// <summary>
        /// Возвращает регион по <paramref name="id">id региона</paramref>
        /// </summary>
        [NotNull]
        IRegion GetRegionById(System.Guid id);

        /// <summary>
        /// Возвращает город по <paramref name="id">id города</paramref>
        /// </summary>
        [CanBeNull]
        ICity TryGetCityById(System.Guid id);

        /// <summary>
        /// Возвращает город по <paramref name="id">id города</paramref>
        /// </summary>
        [NotNull]
        ICity GetCityById(System.Guid id);

        /// <summary>
        /// Возвращает улицу по <paramref name="id">id улицы</paramref>
        /// </summary>
        [CanBeNull]
        IStreet TryGetStreetById(System.Guid id);

        /// <summary>
        /// Возвращает улицу по <paramref name="id">id улицы</paramref>
        /// </summary>
        [NotNull]
        IStreet GetStreetById(System.Guid id);

        /// <summary>
        /// Возвращает клиента по <paramref name="id">id клиента</paramref>
        /// </summary>
        [CanBeNull]
        IClient TryGetClientById(System.Guid id);

        /// <summary>
        /// Возвращает клиента по <paramref name="id">id клиента</paramref>
        /// </summary>
        [NotNull]
        IClient GetClientById(System.Guid id);

        /// <summary>
        /// Возвращает источник маркетинга по <paramref name="id">id источника маркетинга</paramref>
        /// </summary>
        [CanBeNull]
        IMarketingSource TryGetMarketingSourceById(System.Guid id);

        /// <summary>
        /// Возвращает источник маркетинга по <paramref name="id">id источника маркетинга</paramref>
        /// </summary>
        [NotNull]
        IMarketingSource GetMarketingSourceById(System.Guid id);

        /// <summary>
        /// Возвращает анкетный вопрос по <paramref name="id">id анкетного вопроса</paramref>
        /// </summary>
        [CanBeNull]
        ISurveyItem TryGetSurveyItemById(System.Guid id);

        /// <summary>
        /// Возвращает анкетный вопрос по <paramref name="id">id анкетного вопроса</paramref>
        /// </summary>
        [NotNull]
        ISurveyItem GetSurveyItemById(System.Guid id);

        /// <summary>
        /// Возвращает тип платежа по <paramref name="id">id типа платежа</paramref>
        /// </summary>
        [CanBeNull]
        IPaymentType TryGetPaymentTypeById(System.Guid id);

        /// <summary>
        /// Возвращает тип платежа по <paramref name="id">id типа платежа</paramref>
        /// </summary>
        [NotNull]
        IPaymentType GetPaymentTypeById(System.Guid id);

        /// <summary>
        /// Возвращает категорию налога по <paramref name="id">id категории налога</paramref>
        /// </summary>
        [CanBeNull]
        ITaxCategory TryGetTaxCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает категорию налога по <paramref name="id">id категории налога</paramref>
        /// </summary>
        [NotNull]
        ITaxCategory GetTaxCategoryById(System.Guid id);

        /// <summary>
        /// Возвращает информацию о кассе по <paramref name="id">id информации о кассе</paramref>
        /// </summary>
        [CanBeNull]
        ICashRegisterInfo TryGetCashRegisterInfoById(Guid id);

        /// <summary>
        /// Возвращает информацию о кассе по <paramref name="id">id информации о кассе</paramref>
        /// </summary>
        [NotNull]
        ICashRegisterInfo GetCashRegisterInfoById(Guid id);

        /// <summary>
        /// Возвращает кассовую смену по <paramref name="id">id кассовой смены</paramref>
        /// </summary>
        [CanBeNull]
        ICafeSession TryGetCafeSessionById(Guid id);

        /// <summary>
        /// Возвращает кассовую смену по <paramref name="id">id кассовой смены</paramref>
        /// </summary>
        [NotNull]
        ICafeSession GetCafeSessionById(Guid id);

        #endregion // GetXXXById methods

        #region GetXXXByYYY methods

        /// <summary>
        /// Возвращает схему столов по указанному <paramref name="restaurantSection">залу ресторана</paramref>
        /// </summary>
        [NotNull]
        ISectionSchema GetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection);

        /// <summary>
        /// Возвращает схему столов по указанному <paramref name="restaurantSection">залу ресторана</paramref>
        /// </summary>
        [CanBeNull]
        ISectionSchema TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection);

        /// <summary>
        /// Возвращает группу-родителя <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [NotNull]
        IProductGroup GetParentByProduct(IProduct product);

        /// <summary>
        /// Возвращает группу-родителя <paramref name="product">данного продукта</paramref> или null.
        /// </summary>
        [CanBeNull]
        IProductGroup TryGetParentByProduct(IProduct product);

        /// <summary>
        /// Возвращает простые модификаторы продукта <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<ISimpleModifier> GetSimpleModifiersByProduct(IProduct product);

        /// <summary>
        /// Возвращает простые модификаторы продукта <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<ISimpleModifier> TryGetSimpleModifiersByProduct(IProduct product);

        /// <summary>
        /// Возвращает групповые модификаторы продукта <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IGroupModifier> GetGroupModifiersByProduct(IProduct product);

        /// <summary>
        /// Возвращает групповые модификаторы продукта <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IGroupModifier> TryGetGroupModifiersByProduct(IProduct product);

        /// <summary>
        /// Возвращает список залов, в меню которых входит указанный <paramref name="product">данный продукт</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product);

        /// <summary>
        /// Возвращает список залов, в меню которых входит указанный <paramref name="product">данный продукт</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product);

        /// <summary>
        /// Возвращает список запрещённых размеров <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductSize> GetDisabledSizesByProduct(IProduct product);

        /// <summary>
        /// Возвращает список запрещённых размеров <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product);

        /// <summary>
        /// Возвращает список параметров шаблонов модификаторов <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<ITemplatedModifierParams> GetTemplatedModifiersParamsByProduct(IProduct product);

        /// <summary>
        /// Возвращает список параметров шаблонов модификаторов <paramref name="product">данного продукта</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<ITemplatedModifierParams> TryGetTemplatedModifiersParamsByProduct(IProduct product);

        /// <summary>
        /// Возвращает группу-родителя <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [NotNull]
        IProductGroup GetParentByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает группу-родителя <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [CanBeNull]
        IProductGroup TryGetParentByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает список дочерних продуктов <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает список дочерних продуктов <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IProduct> TryGetChildProductsByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает список дочерних групп <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductGroup> GetChildGroupsByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает список дочерних групп <paramref name="productGroup">данной группы</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IProductGroup> TryGetChildGroupsByProductGroup(IProductGroup productGroup);

        /// <summary>
        /// Возвращает список общих простых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список общих простых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<ISimpleModifier> TryGetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список общих групповых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список общих групповых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IGroupModifier> TryGetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список разделяемых простых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список разделяемых простых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<ISimpleModifier> TryGetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список разделяемых групповых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [NotNull]
        IReadOnlyList<IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        /// <summary>
        /// Возвращает список разделяемых групповых модификаторов для продуктов указанного шаблона блюда <paramref name="compoundItemTemplate">данного шаблона</paramref>.
        /// </summary>
        [CanBeNull]
        IReadOnlyList<IGroupModifier> TryGetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate);

        #endregion // GetXXXByYYY methods

        /// <summary>
        /// Возвращает клиента по указанному <paramref name="phone">номеру телефона</paramref> или null, если клиент не найден.
        /// </summary>
        [CanBeNull]
        IClient TryGetClientByPhone([NotNull] string phone);

        /// <summary>
        /// Проводит предоплату по указанному <paramref name="paymentItem">платежу</paramref> заказа.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, по которому проводится предоплата.</param>
        /// <param name="paymentItem">Платеж, который должен быть проведен.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация для чека, может быть null.</param>
        void ProcessPrepay([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IPaymentItem paymentItem,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo = null);

        /// <summary>
        /// Добавляет донорские платежи к заказу
        /// </summary>
        IPaymentItem AddDonation([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IDonationType donationType,
            [NotNull] IPaymentType paymentType, [CanBeNull] IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum);

        /// <summary>
        /// Удаляет указанный донорский платеж из заказа
        /// </summary>
        void DeleteDonation([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IPaymentItem paymentItem);

        /// <summary>
        /// Удаляет указанный заказ и скрывает его позиции из OLAP
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, который должен быть удален.</param>
        void DeleteOrderAndHideItemsFromOlap([NotNull] ICredentials credentials, [NotNull] IOrder order);

        /// <summary>
        /// Отменяет указанный заказ на доставку
        /// и скрывает его позиции из OLAP
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="delivery">Заказ на доставку, который должен быть отменен.</param>
        /// <param name="cancelCause">Причина отмены заказа.</param>
        void CancelNewDeliveryAndHideItemsFromOlap([NotNull] ICredentials credentials, [NotNull] IDeliveryOrder delivery, [NotNull] IDeliveryCancelCause cancelCause);

        /// <summary>
        /// Метод открытия кассовой смены
        /// </summary>
        void OpenCafeSession([NotNull] ICredentials credentials);

        /// <summary>
        /// Метод закрытия кассовой смены
        /// </summary>
        void CloseCafeSession([NotNull] ICredentials credentials);

        /// <summary>
        /// Возвращает принтер для печати чеков для текущего терминала
        /// </summary>
        [CanBeNull]
        IPrinterRef TryGetBillPrinter([CanBeNull] IRestaurantSection section = null, bool checkIsConfigured = false);

        /// <summary>
        /// Возвращает принтер для печати документов для текущего терминала
        /// </summary>
        [CanBeNull]
        IPrinterRef TryGetDocumentPrinter([CanBeNull] IRestaurantSection section = null, bool checkIsConfigured = false);

        /// <summary>
        /// Возвращает принтер для печати стикеров для текущего терминала
        /// </summary>
        [CanBeNull]
        IPrinterRef TryGetStickerPrinter([CanBeNull] IRestaurantSection section = null, bool checkIsConfigured = false);

        /// <summary>
        /// Возвращает принтер для печати кассовых чеков для текущего терминала
        /// </summary>
        [CanBeNull]
        IPrinterRef TryGetReceiptChequePrinter(bool checkIsConfigured = false);

        /// <summary>
        /// Возвращает принтер для печати отчетов
        /// </summary>
        [NotNull]
        IPrinterRef GetReportPrinter();

        /// <summary>
        /// Посылает документ на печать по выбранному принтеру.
        /// </summary>
        bool Print([NotNull] IPrinterRef printer, [NotNull] Document document);

        /// <summary>
        /// Подготавливает документ для печати на принтер чеков, заполняет всеми необходимыми данными.
        /// </summary>
        Document GetReceiptMarkup([NotNull] ChequeTask chequeTask, [NotNull] CashRegisterChequeExtensions chequeExtensions,
            [NotNull] ICashRegisterInfo cashRegister);

        /// <summary>
        /// Производит печать документа на ККМ.
        /// </summary>
        void PrintReceiptCheque(Guid cashRegisterId, [NotNull] Document document);

        /// <summary>
        /// Регистрирует метод, который можно будет вызывать из внешнего клиента.
        /// </summary>
        /// <param name="serviceName">Имя службы, к которой требуется регистрация метода.</param>
        /// <param name="operationName">Имя метода.</param>
        /// <param name="callback">Метод, который будет вызываться при обращении по указанному сервису и методу.</param>
        [NotNull]
        IDisposable RegisterExternalOperation([NotNull] string serviceName, [NotNull] string operationName, [NotNull] RemotableFunc<byte[], byte[]> callback);

        /// <summary>
        /// Позволяет вызывать методы, зарегистрированные через <see cref="RegisterExternalOperation"/>.
        /// </summary>
        /// <param name="serviceName">Имя службы, к которой требуется регистрация метода.</param>
        /// <param name="operationName">Имя метода.</param>
        /// <param name="request">Параметр метода.</param>
        [NotNull]
        byte[] CallExternalOperation([NotNull] string serviceName, [NotNull] string operationName, [NotNull] byte[] request);

        /// <summary>
        /// Возвращает список всех зарегистрированных через <see cref="RegisterExternalOperation"/> методов
        /// </summary>
        [NotNull]
        IReadOnlyDictionary<string, IReadOnlyList<string>> GetExternalOperations();

        /// <summary>
        /// Возвращает настройки транспорта
        /// </summary>
        [NotNull]
        ITransportSettings GetTransportSettings();

        /// <summary>
        /// Ставит указанную <paramref name="continuousOperation">длительную операцию</paramref> в очередь на выполнение.
        /// </summary>
        void ExecuteContinuousOperation([NotNull] RemotableAction<IOperationService> continuousOperation);

        /// <summary>
        /// Возвращает список точек продаж, входящих в указанную <paramref name="terminalsGroup">группу терминалов</paramref>.
        /// </summary>
        /// <param name="terminalsGroup">группа, для которой могут быть возвращены точки продаж</param>
        /// <returns>список точек продаж в указанной группе терминалов или пустой список, если таковых нет</returns>
        [NotNull]
        IReadOnlyList<IPointOfSale> GetTerminalsGroupPointsOfSale([NotNull] ITerminalsGroup terminalsGroup);

        /// <summary>
        /// Возвращает кассовую смену по ККМ
        /// </summary>
        /// <param name="cashRegister">касса, кассовую смену которой следует вернуть</param>
        /// <returns>кассовая смена, если для указанной кассы она есть, или <c>null</c>, если её нет</returns>
        [CanBeNull]
        ICafeSession GetCafeSessionByCashRegister([NotNull] ICashRegisterInfo cashRegister);

        /// <summary>
        /// Возвращает имя платежной системы платежного типа.
        /// </summary>
        /// <param name="paymentType">платежный тип, для которого название платежной системы следует получить</param>
        /// <returns>имя платежной системы, которую использует указанный платежный тип</returns>
        [NotNull]
        string GetPaymentSystemName([NotNull] IPaymentType paymentType);

        /// <summary>
        /// Метод, отправляющий транзакцию по HRS карте на сервер.
        /// </summary>
        [NotNull]
        void SendHrsCardTransactionToServer(Guid orderId, [NotNull] string guestName,
                                            [NotNull] string guestId, [NotNull] string roomNumber);

        /// <summary>
        /// Метод получения закрытого заказа.
        /// </summary>
        [NotNull]
        IPastOrder GetPastOrder(Guid orderId, int orderNumber);

        /// <summary>
        /// Регистрирует резолвер, определяющий точку продаж для печати пречека.
        /// </summary>
        /// <param name="billChequeTaskResolver">Резолвер, который по заказу определяет точку продаж для печати пречека.</param>
        [NotNull]
        IDisposable RegisterBillChequeTaskResolver([NotNull] RemotableFunc<IOrder,bool,IPointOfSale> billChequeTaskResolver);

        /// <summary>
        /// Возвращает терминал, с которого были последние изменения по заказу.
        /// </summary>
        /// <param name="order">Заказ, для которого определяется терминал, совершивший последние изменения.</param>
        [CanBeNull]
        IHostTerminal GetLastChangedOrderTerminal([NotNull] IOrder order);

        /// <summary>
        /// Начинает обслуживание указанной <paramref name="service">услуги</paramref> для
        /// указанного <paramref name="order">заказа</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, услуга которого должна начать обслуживаться.</param>
        /// <param name="service">Услуга, обслуживание которой должно быть начато.</param>
        void StartService([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IOrderServiceItem service);

        /// <summary>
        /// Останавливает обслуживание указанной <paramref name="service">услуги</paramref> для
        /// указанного <paramref name="order">заказа</paramref>.
        /// </summary>
        /// <param name="credentials">Учетные данные.</param>
        /// <param name="order">Заказ, услуга которого должна быть остановлена.</param>
        /// <param name="service">Услуга, обслуживание которой должно быть остановлено.</param>
        void StopService([NotNull] ICredentials credentials, [NotNull] IOrder order, [NotNull] IOrderServiceItem service);

        /// <summary>
        /// Возвращает отпечаток текущей конфигурации организации.
        /// </summary>
        [NotNull]
        byte[] GetOrganizationFingerprint();

        /// <summary>
        /// Возвращает список пользователей.
        /// </summary>
        [NotNull]
        IReadOnlyList<IUser> GetUsers();

        /// <summary>
        /// Возвращает список столов.
        /// </summary>
        [NotNull]
        IReadOnlyList<ITable> GetTables();

        /// <summary>
        /// Возвращает список схем столов.
        /// </summary>
        [NotNull]
        IReadOnlyList<ISectionSchema> GetSectionSchemas();

        /// <summary>
        /// Возвращает список концепций.
        /// </summary>
        [NotNull]
        IReadOnlyList<IConception> GetConceptions();

        /// <summary>
        /// Возвращает список типов заказа.
        /// </summary>
        [NotNull]
        IReadOnlyList<IOrderType> GetOrderTypes();

        /// <summary>
        /// Возвращает список удаленных типов заказа.
        /// </summary>
        IReadOnlyList<IOrderType> GetDeletedOrderTypes();

        /// <summary>
        /// Возвращает список групп продуктов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductGroup> GetProductGroups();

        /// <summary>
        /// Возвращает список категорий продуктов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductCategory> GetProductCategories();

        /// <summary>
        /// Возвращает список весов/объемов продуктов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductScale> GetProductScales();

        /// <summary>
        /// Возвращает список размеров продуктов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductSize> GetProductSizes();

        /// <summary>
        /// Возвращает список шаблонов блюд.
        /// </summary>
        [NotNull]
        IReadOnlyList<ICompoundItemTemplate> GetCompoundItemTemplates();

        /// <summary>
        /// Возвращает список доставок.
        /// </summary>
        [NotNull]
        IReadOnlyList<IDeliveryOrder> GetDeliveryOrders();

        /// <summary>
        /// Возвращает список ценовых категорий.
        /// </summary>
        [NotNull]
        IReadOnlyList<IPriceCategory> GetPriceCategories();

        /// <summary>
        /// Возвращает список типов скидок.
        /// </summary>
        [NotNull]
        IReadOnlyList<IDiscountType> GetDiscountTypes();

        /// <summary>
        /// Возвращает список карт лояльности.
        /// </summary>
        [NotNull]
        IReadOnlyList<IDiscountCard> GetDiscountCards();

        /// <summary>
        /// Возвращает список заказов на кухне.
        /// </summary>
        [NotNull]
        IReadOnlyList<IKitchenOrder> GetKitchenOrders();

        /// <summary>
        /// Возвращает списки остатков продуктов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IProductStocksList> GetProductStocksLists();

        /// <summary>
        /// Возвращает список причин отмены доставок.
        /// </summary>
        [NotNull]
        IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses();

        /// <summary>
        /// Возвращает список броней.
        /// </summary>
        [NotNull]
        IReadOnlyList<IReserve> GetReserves();

        /// <summary>
        /// Возвращает список регионов.
        /// </summary>
        [NotNull]
        IReadOnlyList<IRegion> GetRegions();

        /// <summary>
        /// Возвращает список городов.
        /// </summary>
        [NotNull]
        IReadOnlyList<ICity> GetCities();

        /// <summary>
        /// Возвращает список источников маркетинга.
        /// </summary>
        [NotNull]
        IReadOnlyList<IMarketingSource> GetMarketingSources();

        /// <summary>
        /// Возвращает список анкетных вопросов.
        /// </summary>
        [NotNull]
        IReadOnlyList<ISurveyItem> GetSurveyItems();

        /// <summary>
        /// Возвращает список типов оплаты.
        /// </summary>
        [NotNull]
        IReadOnlyList<IPaymentType> GetPaymentTypes();

        /// <summary>
        /// Возвращает список категорий налогов.
        /// </summary>
        [NotNull]
        IReadOnlyList<ITaxCategory> GetTaxCategories();

        /// <summary>
        /// Возвращает список информации о ККМ.
        /// </summary>
        [NotNull]
        IReadOnlyList<ICashRegisterInfo> GetCashRegisterInfos();
    }
}
