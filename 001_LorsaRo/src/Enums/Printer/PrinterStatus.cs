namespace LorsaRo.Enums.Printer
{
    /// <summary>
    /// Enumération regroupant les états de l'imprimante
    /// </summary>
    [Flags]
    public enum PrinterStatus
    {
        /// <summary>PRINTER_STATUS_BUSY -L'imprimante est occupée </summary>
        PRINTER_STATUS_BUSY = 512,
        /// <summary>PRINTER_STATUS_DOOR_OPEN - Le panneau d'accès de l'imprimante est ouvert </summary>
        PRINTER_STATUS_DOOR_OPEN = 4194304,
        /// <summary>PRINTER_STATUS_ERROR - L'imprimante est en erreur </summary>
        PRINTER_STATUS_ERROR = 2,
        /// <summary>PRINTER_STATUS_INITIALIZING - L'imprimante est en cours d'initialisation  </summary>
        PRINTER_STATUS_INITIALIZING = 32768,
        /// <summary>PRINTER_STATUS_IO_ACTIVE - L'imprimante a un port d'entrée/sortie actif </summary>
        PRINTER_STATUS_IO_ACTIVE = 256,
        /// <summary>PRINTER_STATUS_MANUAL_FEED - L'imprimante est en attente d'alimentation manuelle</summary>
        PRINTER_STATUS_MANUAL_FEED = 32,
        /// <summary>PRINTER_STATUS_NO_TONER - Le toner de l'imprimante est vide </summary>
        PRINTER_STATUS_NO_TONER = 262144,
        /// <summary>PRINTER_STATUS_NOT_AVAILABLE - Le statut de l’imprimante n'est pas disponible</summary>
        PRINTER_STATUS_NOT_AVAILABLE = 4096,
        /// <summary>PRINTER_STATUS_OFFLINE - L'imprimante est hors ligne </summary>
        PRINTER_STATUS_OFFLINE = 128,
        /// <summary>PRINTER_STATUS_OUT_OF_MEMORY - L'imprimante n'a plus de mémoire pour envoyer les données à imprimer</summary>
        PRINTER_STATUS_OUT_OF_MEMORY = 2097152,
        /// <summary>PRINTER_STATUS_OUTPUT_BIN_FULL - Le bac de sortie est plein</summary>
        PRINTER_STATUS_OUTPUT_BIN_FULL = 2048,
        /// <summary>PRINTER_STATUS_PAGE_PUNT - L'imprimante n'a pas pu imprimer une page </summary>
        PRINTER_STATUS_PAGE_PUNT = 524288,
        /// <summary>PRINTER_STATUS_PAPER_JAM - Le papier d'imprimante est coincé </summary>
        PRINTER_STATUS_PAPER_JAM = 8,
        /// <summary>PRINTER_STATUS_PAPER_OUT - Il n'y a plus de papier en magasin</summary>
        PRINTER_STATUS_PAPER_OUT = 16,
        /// <summary>PRINTER_STATUS_PAPER_PROBLEM - L'imprimante a un problème avec le papier</summary>
        PRINTER_STATUS_PAPER_PROBLEM = 64,
        /// <summary>PRINTER_STATUS_PAUSED - L'impression en cours a été mise en pause</summary>
        PRINTER_STATUS_PAUSED = 1,
        /// <summary>PRINTER_STATUS_PENDING_DELETION - L'impression demandée est en cours de supression sur le poste ou la file d'impression</summary>
        PRINTER_STATUS_PENDING_DELETION = 4,
        /// <summary>PRINTER_STATUS_PRINTING - L'imprimante est en cours d'impression</summary>
        PRINTER_STATUS_PRINTING = 1024,
        /// <summary>PRINTER_STATUS_PROCESSING - L'imprimante est en cours de traitement pour l'impression</summary>
        PRINTER_STATUS_PROCESSING = 16384,
        /// <summary>PRINTER_STATUS_TONER_LOW - Le toner de l'imprimante est bas</summary>
        PRINTER_STATUS_TONER_LOW = 131072,
        /// <summary>PRINTER_STATUS_USER_INTERVENTION - Une intervention humaine est requise pour l’imprimante</summary>
        PRINTER_STATUS_USER_INTERVENTION = 1048576,
        /// <summary>PRINTER_STATUS_WAITING - Le travail demandé est en attente d'impression sur le poste ou la file d'impression</summary>
        PRINTER_STATUS_WAITING = 8192,
        /// <summary>PRINTER_STATUS_WARMING_UP - L'imprimante est en cours de démarrage </summary>
        PRINTER_STATUS_WARMING_UP = 65536,
        /// <summary>L'état de l'imprimante est correct </summary>
        PRINTER_STATUS_OK = 0,
        /// <summary>L'état de l'imprimante ne peut pas être lu (pas de spooler, pas d'imprimante par défaut)</summary>
        Unknown = PRINTER_STATUS_NOT_AVAILABLE,
        Unkonwn = Unknown,
        /// <summary>Plus de papier</summary>
        PaperOutError = PRINTER_STATUS_PAPER_OUT,
        /// <summary>Hors ligne</summary>
        Offline = PRINTER_STATUS_OFFLINE,
        /// <summary>Aucune imprimante trouvée (bit hors des états du spooler)</summary>
        PrinterNotDetected = 1073741824
    }

}
