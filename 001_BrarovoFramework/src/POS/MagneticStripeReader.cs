using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.PointOfService;
using Brarovo.Framework.Common;
using EventArgs=System.EventArgs;

namespace Brarovo.Framework.POS
{
    /// <summary>
    /// Магнитная полоса считывает данные с магнитной полосы платежной карты.
    /// 
    /// Чтится стандарт ISO/IEC 7810 http://en.wikipedia.org/wiki/ISO/IEC_7810
    /// </summary>
    /// 
    public sealed class MagneticStripeReader
    {
        /// <summary>
        /// Milliseconds passed to Claim, both on the first try and on the retry after reopening.
        /// </summary>
        private const int CLAIM_TIMEOUT = 1000;

        public const string MsrErrorName = "[Error]";

        public static event CardSlidedDelegate CardSlided;

        public static void Activate(string serviceObjectName)
        {
            foreach (DeviceInfo msrInfo in POSWraper.MsrDevices())
            {
                // The list is not filtered, so an entry must match by name and be neither empty
                // nor the error marker before it can become the active reader.
                if (msrInfo.ServiceObjectName == serviceObjectName &&
                    !string.IsNullOrEmpty(msrInfo.ServiceObjectName) &&
                    msrInfo.ServiceObjectName != MsrErrorName
                    )
                {
                    // Each match replaces the static instance; only the most recently built reader
                    // is used by the static event handlers.
                    instance = new MagneticStripeReader(POSWraper.CreateInstance(msrInfo), serviceObjectName);
                }
            }
        }

        #region non public

        /// <summary>
        /// Тэг кэша MSR-объекта
        /// </summary>
        private static readonly List<string> activatedMSRs = new List<string>();

        /// <summary>
        /// Реализация кодирования по умолчанию метода <see cref="Encoding.UTF8"/>.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Устройство
        /// </summary>
        private static MagneticStripeReader instance;

        /// <summary>
        /// Создает обертку обеспечивающую доступ к <see cref="Msr"/> объекту.
        /// </summary>
        public MagneticStripeReader(Msr currentMSR, string serviceObjectName)
        {
            // With an empty or error name, the wrapper stays without a device and attaches no
            // handlers.
            if (string.IsNullOrEmpty(serviceObjectName) || serviceObjectName == MsrErrorName) return;
            this.currentMSR = currentMSR;
            // Open, claim and enable happen once per service object name for the whole process;
            // later wrappers for the same name only subscribe to its events.
            if (!activatedMSRs.Contains(serviceObjectName))
            {
                this.currentMSR.Open();
                if (!this.currentMSR.Claimed)
                {
                    try
                    {
                        this.currentMSR.Claim(CLAIM_TIMEOUT);
                    }
                    catch (PosControlException)
                    {
                        // When the first claim throws, the device is closed and reopened before
                        // one more attempt; a second failure closes the device and propagates out
                        // of the constructor.
                        this.currentMSR.Close();
                        this.currentMSR.Open();
                        try
                        {
                            this.currentMSR.Claim(CLAIM_TIMEOUT);
                        }
                        catch (PosControlException)
                        {
                            this.currentMSR.Close();
                            throw;
                        }
                    }
                }
                EnableDevice();
                this.currentMSR.ClearInput();
                // The name is recorded only after setup succeeds, so a throw above leaves it
                // eligible for another try.
                activatedMSRs.Add(serviceObjectName);
            }
            this.serviceObjectName = serviceObjectName;
            // Handlers are added on every construction, and the Msr is shared through POSWraper,
            // so building the same name twice subscribes the handlers again.
            this.currentMSR.DataEvent += OnMSRDataEvent;
            this.currentMSR.ErrorEvent += OnMSRErrorEvent;
        }

        #region Методы работы с MSR

        private Msr currentMSR;

        private string serviceObjectName;

        /// <summary>
        /// The static handlers read from the static instance, not from the sender, so the reader
        /// that raised the event is not necessarily the one read from.
        /// </summary>
        private static void OnMSRDataEvent(object sender, DataEventArgs e)
        {
            // Data events are turned back on before the tracks are read, so the next swipe can be
            // reported.
            instance.currentMSR.DataEventEnabled = true;
            FireCardSlided();
        }

        private static void OnMSRErrorEvent(object sender, DeviceErrorEventArgs e)
        {
            e.ErrorResponse = ErrorResponse.Clear; // очистить ввод и сбросить ошибку
            instance.currentMSR.DataEventEnabled = true; // повторная работа обработчика наступающих событий
        }

        private static void FireCardSlided()
        {
            // Always three entries, in track order 1, 2, 3, each decoded as UTF-8 bytes; an empty
            // track gives an empty string.
            var tracks = new List<string> {encoding.GetString(instance.currentMSR.Track1Data), encoding.GetString(instance.currentMSR.Track2Data), encoding.GetString(instance.currentMSR.Track3Data)};
            if (CardSlided != null)
            {
                CardSlided(tracks);
            }
        }

        /// <summary>
        /// Включает устройство, необходимо вызывать при открытии события.
        /// Без этого вызова придется реализовать самостоятельный выхов
        /// свойств: DeviceEnabled, DataEventEnabled, FreezeEvents, AutoDisable.
        /// </summary>
        private void EnableDevice()
        {
            currentMSR.DeviceEnabled = true;
            currentMSR.DataEventEnabled = true;
            // Events stay unfrozen and the device is not disabled automatically after a read, so
            // swipes keep arriving without re-enabling.
            currentMSR.FreezeEvents = false;
            currentMSR.AutoDisable = false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Отключает устройство, необходимо вызывать при закрытии события
        /// </summary>
        public static void Deactivate()
        {
            // Close is only called when both the instance and its Msr exist; the Msr field is then
            // cleared, and the name leaves the activated list, so a later Activate opens it again.
            if (instance != null && instance.currentMSR != null)
            {
                instance.currentMSR.Close();
                instance.currentMSR = null;
                activatedMSRs.Remove(instance.serviceObjectName);
            }
        }
    }
}
