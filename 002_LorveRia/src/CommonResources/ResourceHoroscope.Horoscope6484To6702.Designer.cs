namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        internal static string Horoscope6484 {
            get {
                return ResourceManager.GetString("Horoscope6484", resourceCulture);
            }
        }
        
        internal static string Horoscope6485 {
            get {
                return ResourceManager.GetString("Horoscope6485", resourceCulture);
            }
        }
        
        internal static string Horoscope6486 {
            get {
                return ResourceManager.GetString("Horoscope6486", resourceCulture);
            }
        }
        
        internal static string Horoscope6487 {
            get {
                return ResourceManager.GetString("Horoscope6487", resourceCulture);
            }
        }
        
        internal static string Horoscope6488 {
            get {
                return ResourceManager.GetString("Horoscope6488", resourceCulture);
            }
        }
        
        internal static string Horoscope6489 {
            get {
                return ResourceManager.GetString("Horoscope6489", resourceCulture);
            }
        }
        
        internal static string Horoscope649 {
            get {
                return ResourceManager.GetString("Horoscope649", resourceCulture);
            }
        }
        
        internal static string Horoscope6490 {
            get {
                return ResourceManager.GetString("Horoscope6490", resourceCulture);
            }
        }
        
        internal static string Horoscope6491 {
            get {
                return ResourceManager.GetString("Horoscope6491", resourceCulture);
            }
        }
        
        internal static string Horoscope6492 {
            get {
                return ResourceManager.GetString("Horoscope6492", resourceCulture);
            }
        }
        
        internal static string Horoscope6493 {
            get {
                return ResourceManager.GetString("Horoscope6493", resourceCulture);
            }
        }
        
        internal static string Horoscope6494 {
            get {
                return ResourceManager.GetString("Horoscope6494", resourceCulture);
            }
        }
        
        internal static string Horoscope6495 {
            get {
                return ResourceManager.GetString("Horoscope6495", resourceCulture);
            }
        }
        
        internal static string Horoscope6496 {
            get {
                return ResourceManager.GetString("Horoscope6496", resourceCulture);
            }
        }
        
        internal static string Horoscope6497 {
            get {
                return ResourceManager.GetString("Horoscope6497", resourceCulture);
            }
        }
        
        internal static string Horoscope6498 {
            get {
                return ResourceManager.GetString("Horoscope6498", resourceCulture);
            }
        }
        
        internal static string Horoscope6499 {
            get {
                return ResourceManager.GetString("Horoscope6499", resourceCulture);
            }
        }
        
        internal static string Horoscope65 {
            get {
                return ResourceManager.GetString("Horoscope65", resourceCulture);
            }
        }
        
        internal static string Horoscope650 {
            get {
                return ResourceManager.GetString("Horoscope650", resourceCulture);
            }
        }
        
        internal static string Horoscope6500 {
            get {
                return ResourceManager.GetString("Horoscope6500", resourceCulture);
            }
        }
        
        internal static string Horoscope6501 {
            get {
                return ResourceManager.GetString("Horoscope6501", resourceCulture);
            }
        }
        
        internal static string Horoscope6502 {
            get {
                return ResourceManager.GetString("Horoscope6502", resourceCulture);
            }
        }
        
        internal static string Horoscope6503 {
            get {
                return ResourceManager.GetString("Horoscope6503", resourceCulture);
            }
        }
        
        internal static string Horoscope6504 {
            get {
                return ResourceManager.GetString("Horoscope6504", resourceCulture);
            }
        }
        
        internal static string Horoscope6505 {
            get {
                return ResourceManager.GetString("Horoscope6505", resourceCulture);
            }
        }
        
        internal static string Horoscope6506 {
            get {
                return ResourceManager.GetString("Horoscope6506", resourceCulture);
            }
        }
        
        internal static string Horoscope6507 {
            get {
                return ResourceManager.GetString("Horoscope6507", resourceCulture);
            }
        }
        
        internal static string Horoscope6508 {
            get {
                return ResourceManager.GetString("Horoscope6508", resourceCulture);
            }
        }
        
        internal static string Horoscope6509 {
            get {
                return ResourceManager.GetString("Horoscope6509", resourceCulture);
            }
        }
        
        internal static string Horoscope651 {
            get {
                return ResourceManager.GetString("Horoscope651", resourceCulture);
            }
        }
        
        internal static string Horoscope6510 {
            get {
                return ResourceManager.GetString("Horoscope6510", resourceCulture);
            }
        }
        
        internal static string Horoscope6511 {
            get {
                return ResourceManager.GetString("Horoscope6511", resourceCulture);
            }
        }
        
        internal static string Horoscope6512 {
            get {
                return ResourceManager.GetString("Horoscope6512", resourceCulture);
            }
        }
        
        internal static string Horoscope6513 {
            get {
                return ResourceManager.GetString("Horoscope6513", resourceCulture);
            }
        }
        
        internal static string Horoscope6514 {
            get {
                return ResourceManager.GetString("Horoscope6514", resourceCulture);
            }
        }
        
        internal static string Horoscope6515 {
            get {
                return ResourceManager.GetString("Horoscope6515", resourceCulture);
            }
        }
        
        internal static string Horoscope6516 {
            get {
                return ResourceManager.GetString("Horoscope6516", resourceCulture);
            }
        }
        
        internal static string Horoscope6517 {
            get {
                return ResourceManager.GetString("Horoscope6517", resourceCulture);
            }
        }
        
        internal static string Horoscope6518 {
            get {
                return ResourceManager.GetString("Horoscope6518", resourceCulture);
            }
        }
        
        internal static string Horoscope6519 {
            get {
                return ResourceManager.GetString("Horoscope6519", resourceCulture);
            }
        }
        
        internal static string Horoscope652 {
            get {
                return ResourceManager.GetString("Horoscope652", resourceCulture);
            }
        }
        
        internal static string Horoscope6520 {
            get {
                return ResourceManager.GetString("Horoscope6520", resourceCulture);
            }
        }
        
        internal static string Horoscope6521 {
            get {
                return ResourceManager.GetString("Horoscope6521", resourceCulture);
            }
        }
        
        internal static string Horoscope6522 {
            get {
                return ResourceManager.GetString("Horoscope6522", resourceCulture);
            }
        }
        
        internal static string Horoscope6523 {
            get {
                return ResourceManager.GetString("Horoscope6523", resourceCulture);
            }
        }
        
        internal static string Horoscope6524 {
            get {
                return ResourceManager.GetString("Horoscope6524", resourceCulture);
            }
        }
        
        internal static string Horoscope6525 {
            get {
                return ResourceManager.GetString("Horoscope6525", resourceCulture);
            }
        }
        
        internal static string Horoscope6526 {
            get {
                return ResourceManager.GetString("Horoscope6526", resourceCulture);
            }
        }
        
        internal static string Horoscope6527 {
            get {
                return ResourceManager.GetString("Horoscope6527", resourceCulture);
            }
        }
        
        internal static string Horoscope6528 {
            get {
                return ResourceManager.GetString("Horoscope6528", resourceCulture);
            }
        }
        
        internal static string Horoscope6529 {
            get {
                return ResourceManager.GetString("Horoscope6529", resourceCulture);
            }
        }
        
        internal static string Horoscope653 {
            get {
                return ResourceManager.GetString("Horoscope653", resourceCulture);
            }
        }
        
        internal static string Horoscope6530 {
            get {
                return ResourceManager.GetString("Horoscope6530", resourceCulture);
            }
        }
        
        internal static string Horoscope6531 {
            get {
                return ResourceManager.GetString("Horoscope6531", resourceCulture);
            }
        }
        
        internal static string Horoscope6532 {
            get {
                return ResourceManager.GetString("Horoscope6532", resourceCulture);
            }
        }
        
        internal static string Horoscope6533 {
            get {
                return ResourceManager.GetString("Horoscope6533", resourceCulture);
            }
        }
        
        internal static string Horoscope6534 {
            get {
                return ResourceManager.GetString("Horoscope6534", resourceCulture);
            }
        }
        
        internal static string Horoscope6535 {
            get {
                return ResourceManager.GetString("Horoscope6535", resourceCulture);
            }
        }
        
        internal static string Horoscope6536 {
            get {
                return ResourceManager.GetString("Horoscope6536", resourceCulture);
            }
        }
        
        internal static string Horoscope6537 {
            get {
                return ResourceManager.GetString("Horoscope6537", resourceCulture);
            }
        }
        
        internal static string Horoscope6538 {
            get {
                return ResourceManager.GetString("Horoscope6538", resourceCulture);
            }
        }
        
        internal static string Horoscope6539 {
            get {
                return ResourceManager.GetString("Horoscope6539", resourceCulture);
            }
        }
        
        internal static string Horoscope654 {
            get {
                return ResourceManager.GetString("Horoscope654", resourceCulture);
            }
        }
        
        internal static string Horoscope6540 {
            get {
                return ResourceManager.GetString("Horoscope6540", resourceCulture);
            }
        }
        
        internal static string Horoscope6541 {
            get {
                return ResourceManager.GetString("Horoscope6541", resourceCulture);
            }
        }
        
        internal static string Horoscope6542 {
            get {
                return ResourceManager.GetString("Horoscope6542", resourceCulture);
            }
        }
        
        internal static string Horoscope6543 {
            get {
                return ResourceManager.GetString("Horoscope6543", resourceCulture);
            }
        }
        
        internal static string Horoscope6544 {
            get {
                return ResourceManager.GetString("Horoscope6544", resourceCulture);
            }
        }
        
        internal static string Horoscope6545 {
            get {
                return ResourceManager.GetString("Horoscope6545", resourceCulture);
            }
        }
        
        internal static string Horoscope6546 {
            get {
                return ResourceManager.GetString("Horoscope6546", resourceCulture);
            }
        }
        
        internal static string Horoscope6547 {
            get {
                return ResourceManager.GetString("Horoscope6547", resourceCulture);
            }
        }
        
        internal static string Horoscope6548 {
            get {
                return ResourceManager.GetString("Horoscope6548", resourceCulture);
            }
        }
        
        internal static string Horoscope6549 {
            get {
                return ResourceManager.GetString("Horoscope6549", resourceCulture);
            }
        }
        
        internal static string Horoscope655 {
            get {
                return ResourceManager.GetString("Horoscope655", resourceCulture);
            }
        }
        
        internal static string Horoscope6550 {
            get {
                return ResourceManager.GetString("Horoscope6550", resourceCulture);
            }
        }
        
        internal static string Horoscope6551 {
            get {
                return ResourceManager.GetString("Horoscope6551", resourceCulture);
            }
        }
        
        internal static string Horoscope6552 {
            get {
                return ResourceManager.GetString("Horoscope6552", resourceCulture);
            }
        }
        
        internal static string Horoscope6553 {
            get {
                return ResourceManager.GetString("Horoscope6553", resourceCulture);
            }
        }
        
        internal static string Horoscope6554 {
            get {
                return ResourceManager.GetString("Horoscope6554", resourceCulture);
            }
        }
        
        internal static string Horoscope6555 {
            get {
                return ResourceManager.GetString("Horoscope6555", resourceCulture);
            }
        }
        
        internal static string Horoscope6556 {
            get {
                return ResourceManager.GetString("Horoscope6556", resourceCulture);
            }
        }
        
        internal static string Horoscope6557 {
            get {
                return ResourceManager.GetString("Horoscope6557", resourceCulture);
            }
        }
        
        internal static string Horoscope6558 {
            get {
                return ResourceManager.GetString("Horoscope6558", resourceCulture);
            }
        }
        
        internal static string Horoscope6559 {
            get {
                return ResourceManager.GetString("Horoscope6559", resourceCulture);
            }
        }
        
        internal static string Horoscope656 {
            get {
                return ResourceManager.GetString("Horoscope656", resourceCulture);
            }
        }
        
        internal static string Horoscope6560 {
            get {
                return ResourceManager.GetString("Horoscope6560", resourceCulture);
            }
        }
        
        internal static string Horoscope6561 {
            get {
                return ResourceManager.GetString("Horoscope6561", resourceCulture);
            }
        }
        
        internal static string Horoscope6562 {
            get {
                return ResourceManager.GetString("Horoscope6562", resourceCulture);
            }
        }
        
        internal static string Horoscope6563 {
            get {
                return ResourceManager.GetString("Horoscope6563", resourceCulture);
            }
        }
        
        internal static string Horoscope6564 {
            get {
                return ResourceManager.GetString("Horoscope6564", resourceCulture);
            }
        }
        
        internal static string Horoscope6565 {
            get {
                return ResourceManager.GetString("Horoscope6565", resourceCulture);
            }
        }
        
        internal static string Horoscope6566 {
            get {
                return ResourceManager.GetString("Horoscope6566", resourceCulture);
            }
        }
        
        internal static string Horoscope6567 {
            get {
                return ResourceManager.GetString("Horoscope6567", resourceCulture);
            }
        }
        
        internal static string Horoscope6568 {
            get {
                return ResourceManager.GetString("Horoscope6568", resourceCulture);
            }
        }
        
        internal static string Horoscope6569 {
            get {
                return ResourceManager.GetString("Horoscope6569", resourceCulture);
            }
        }
        
        internal static string Horoscope657 {
            get {
                return ResourceManager.GetString("Horoscope657", resourceCulture);
            }
        }
        
        internal static string Horoscope6570 {
            get {
                return ResourceManager.GetString("Horoscope6570", resourceCulture);
            }
        }
        
        internal static string Horoscope6571 {
            get {
                return ResourceManager.GetString("Horoscope6571", resourceCulture);
            }
        }
        
        internal static string Horoscope6572 {
            get {
                return ResourceManager.GetString("Horoscope6572", resourceCulture);
            }
        }
        
        internal static string Horoscope6573 {
            get {
                return ResourceManager.GetString("Horoscope6573", resourceCulture);
            }
        }
        
        internal static string Horoscope6574 {
            get {
                return ResourceManager.GetString("Horoscope6574", resourceCulture);
            }
        }
        
        internal static string Horoscope6575 {
            get {
                return ResourceManager.GetString("Horoscope6575", resourceCulture);
            }
        }
        
        internal static string Horoscope6576 {
            get {
                return ResourceManager.GetString("Horoscope6576", resourceCulture);
            }
        }
        
        internal static string Horoscope6577 {
            get {
                return ResourceManager.GetString("Horoscope6577", resourceCulture);
            }
        }
        
        internal static string Horoscope6578 {
            get {
                return ResourceManager.GetString("Horoscope6578", resourceCulture);
            }
        }
        
        internal static string Horoscope6579 {
            get {
                return ResourceManager.GetString("Horoscope6579", resourceCulture);
            }
        }
        
        internal static string Horoscope658 {
            get {
                return ResourceManager.GetString("Horoscope658", resourceCulture);
            }
        }
        
        internal static string Horoscope6580 {
            get {
                return ResourceManager.GetString("Horoscope6580", resourceCulture);
            }
        }
        
        internal static string Horoscope6581 {
            get {
                return ResourceManager.GetString("Horoscope6581", resourceCulture);
            }
        }
        
        internal static string Horoscope6582 {
            get {
                return ResourceManager.GetString("Horoscope6582", resourceCulture);
            }
        }
        
        internal static string Horoscope6583 {
            get {
                return ResourceManager.GetString("Horoscope6583", resourceCulture);
            }
        }
        
        internal static string Horoscope6584 {
            get {
                return ResourceManager.GetString("Horoscope6584", resourceCulture);
            }
        }
        
        internal static string Horoscope6585 {
            get {
                return ResourceManager.GetString("Horoscope6585", resourceCulture);
            }
        }
        
        internal static string Horoscope6586 {
            get {
                return ResourceManager.GetString("Horoscope6586", resourceCulture);
            }
        }
        
        internal static string Horoscope6587 {
            get {
                return ResourceManager.GetString("Horoscope6587", resourceCulture);
            }
        }
        
        internal static string Horoscope6588 {
            get {
                return ResourceManager.GetString("Horoscope6588", resourceCulture);
            }
        }
        
        internal static string Horoscope6589 {
            get {
                return ResourceManager.GetString("Horoscope6589", resourceCulture);
            }
        }
        
        internal static string Horoscope659 {
            get {
                return ResourceManager.GetString("Horoscope659", resourceCulture);
            }
        }
        
        internal static string Horoscope6590 {
            get {
                return ResourceManager.GetString("Horoscope6590", resourceCulture);
            }
        }
        
        internal static string Horoscope6591 {
            get {
                return ResourceManager.GetString("Horoscope6591", resourceCulture);
            }
        }
        
        internal static string Horoscope6592 {
            get {
                return ResourceManager.GetString("Horoscope6592", resourceCulture);
            }
        }
        
        internal static string Horoscope6593 {
            get {
                return ResourceManager.GetString("Horoscope6593", resourceCulture);
            }
        }
        
        internal static string Horoscope6594 {
            get {
                return ResourceManager.GetString("Horoscope6594", resourceCulture);
            }
        }
        
        internal static string Horoscope6595 {
            get {
                return ResourceManager.GetString("Horoscope6595", resourceCulture);
            }
        }
        
        internal static string Horoscope6596 {
            get {
                return ResourceManager.GetString("Horoscope6596", resourceCulture);
            }
        }
        
        internal static string Horoscope6597 {
            get {
                return ResourceManager.GetString("Horoscope6597", resourceCulture);
            }
        }
        
        internal static string Horoscope6598 {
            get {
                return ResourceManager.GetString("Horoscope6598", resourceCulture);
            }
        }
        
        internal static string Horoscope6599 {
            get {
                return ResourceManager.GetString("Horoscope6599", resourceCulture);
            }
        }
        
        internal static string Horoscope66 {
            get {
                return ResourceManager.GetString("Horoscope66", resourceCulture);
            }
        }
        
        internal static string Horoscope660 {
            get {
                return ResourceManager.GetString("Horoscope660", resourceCulture);
            }
        }
        
        internal static string Horoscope6600 {
            get {
                return ResourceManager.GetString("Horoscope6600", resourceCulture);
            }
        }
        
        internal static string Horoscope6601 {
            get {
                return ResourceManager.GetString("Horoscope6601", resourceCulture);
            }
        }
        
        internal static string Horoscope6602 {
            get {
                return ResourceManager.GetString("Horoscope6602", resourceCulture);
            }
        }
        
        internal static string Horoscope6603 {
            get {
                return ResourceManager.GetString("Horoscope6603", resourceCulture);
            }
        }
        
        internal static string Horoscope6604 {
            get {
                return ResourceManager.GetString("Horoscope6604", resourceCulture);
            }
        }
        
        internal static string Horoscope6605 {
            get {
                return ResourceManager.GetString("Horoscope6605", resourceCulture);
            }
        }
        
        internal static string Horoscope6606 {
            get {
                return ResourceManager.GetString("Horoscope6606", resourceCulture);
            }
        }
        
        internal static string Horoscope6607 {
            get {
                return ResourceManager.GetString("Horoscope6607", resourceCulture);
            }
        }
        
        internal static string Horoscope6608 {
            get {
                return ResourceManager.GetString("Horoscope6608", resourceCulture);
            }
        }
        
        internal static string Horoscope6609 {
            get {
                return ResourceManager.GetString("Horoscope6609", resourceCulture);
            }
        }
        
        internal static string Horoscope661 {
            get {
                return ResourceManager.GetString("Horoscope661", resourceCulture);
            }
        }
        
        internal static string Horoscope6610 {
            get {
                return ResourceManager.GetString("Horoscope6610", resourceCulture);
            }
        }
        
        internal static string Horoscope6611 {
            get {
                return ResourceManager.GetString("Horoscope6611", resourceCulture);
            }
        }
        
        internal static string Horoscope6612 {
            get {
                return ResourceManager.GetString("Horoscope6612", resourceCulture);
            }
        }
        
        internal static string Horoscope6613 {
            get {
                return ResourceManager.GetString("Horoscope6613", resourceCulture);
            }
        }
        
        internal static string Horoscope6614 {
            get {
                return ResourceManager.GetString("Horoscope6614", resourceCulture);
            }
        }
        
        internal static string Horoscope6615 {
            get {
                return ResourceManager.GetString("Horoscope6615", resourceCulture);
            }
        }
        
        internal static string Horoscope6616 {
            get {
                return ResourceManager.GetString("Horoscope6616", resourceCulture);
            }
        }
        
        internal static string Horoscope6617 {
            get {
                return ResourceManager.GetString("Horoscope6617", resourceCulture);
            }
        }
        
        internal static string Horoscope6618 {
            get {
                return ResourceManager.GetString("Horoscope6618", resourceCulture);
            }
        }
        
        internal static string Horoscope6619 {
            get {
                return ResourceManager.GetString("Horoscope6619", resourceCulture);
            }
        }
        
        internal static string Horoscope662 {
            get {
                return ResourceManager.GetString("Horoscope662", resourceCulture);
            }
        }
        
        internal static string Horoscope6620 {
            get {
                return ResourceManager.GetString("Horoscope6620", resourceCulture);
            }
        }
        
        internal static string Horoscope6621 {
            get {
                return ResourceManager.GetString("Horoscope6621", resourceCulture);
            }
        }
        
        internal static string Horoscope6622 {
            get {
                return ResourceManager.GetString("Horoscope6622", resourceCulture);
            }
        }
        
        internal static string Horoscope6623 {
            get {
                return ResourceManager.GetString("Horoscope6623", resourceCulture);
            }
        }
        
        internal static string Horoscope6624 {
            get {
                return ResourceManager.GetString("Horoscope6624", resourceCulture);
            }
        }
        
        internal static string Horoscope6625 {
            get {
                return ResourceManager.GetString("Horoscope6625", resourceCulture);
            }
        }
        
        internal static string Horoscope6626 {
            get {
                return ResourceManager.GetString("Horoscope6626", resourceCulture);
            }
        }
        
        internal static string Horoscope6627 {
            get {
                return ResourceManager.GetString("Horoscope6627", resourceCulture);
            }
        }
        
        internal static string Horoscope6628 {
            get {
                return ResourceManager.GetString("Horoscope6628", resourceCulture);
            }
        }
        
        internal static string Horoscope6629 {
            get {
                return ResourceManager.GetString("Horoscope6629", resourceCulture);
            }
        }
        
        internal static string Horoscope663 {
            get {
                return ResourceManager.GetString("Horoscope663", resourceCulture);
            }
        }
        
        internal static string Horoscope6630 {
            get {
                return ResourceManager.GetString("Horoscope6630", resourceCulture);
            }
        }
        
        internal static string Horoscope6631 {
            get {
                return ResourceManager.GetString("Horoscope6631", resourceCulture);
            }
        }
        
        internal static string Horoscope6632 {
            get {
                return ResourceManager.GetString("Horoscope6632", resourceCulture);
            }
        }
        
        internal static string Horoscope6633 {
            get {
                return ResourceManager.GetString("Horoscope6633", resourceCulture);
            }
        }
        
        internal static string Horoscope6634 {
            get {
                return ResourceManager.GetString("Horoscope6634", resourceCulture);
            }
        }
        
        internal static string Horoscope6635 {
            get {
                return ResourceManager.GetString("Horoscope6635", resourceCulture);
            }
        }
        
        internal static string Horoscope6636 {
            get {
                return ResourceManager.GetString("Horoscope6636", resourceCulture);
            }
        }
        
        internal static string Horoscope6637 {
            get {
                return ResourceManager.GetString("Horoscope6637", resourceCulture);
            }
        }
        
        internal static string Horoscope6638 {
            get {
                return ResourceManager.GetString("Horoscope6638", resourceCulture);
            }
        }
        
        internal static string Horoscope6639 {
            get {
                return ResourceManager.GetString("Horoscope6639", resourceCulture);
            }
        }
        
        internal static string Horoscope664 {
            get {
                return ResourceManager.GetString("Horoscope664", resourceCulture);
            }
        }
        
        internal static string Horoscope6640 {
            get {
                return ResourceManager.GetString("Horoscope6640", resourceCulture);
            }
        }
        
        internal static string Horoscope6641 {
            get {
                return ResourceManager.GetString("Horoscope6641", resourceCulture);
            }
        }
        
        internal static string Horoscope6642 {
            get {
                return ResourceManager.GetString("Horoscope6642", resourceCulture);
            }
        }
        
        internal static string Horoscope6643 {
            get {
                return ResourceManager.GetString("Horoscope6643", resourceCulture);
            }
        }
        
        internal static string Horoscope6644 {
            get {
                return ResourceManager.GetString("Horoscope6644", resourceCulture);
            }
        }
        
        internal static string Horoscope6645 {
            get {
                return ResourceManager.GetString("Horoscope6645", resourceCulture);
            }
        }
        
        internal static string Horoscope6646 {
            get {
                return ResourceManager.GetString("Horoscope6646", resourceCulture);
            }
        }
        
        internal static string Horoscope6647 {
            get {
                return ResourceManager.GetString("Horoscope6647", resourceCulture);
            }
        }
        
        internal static string Horoscope6648 {
            get {
                return ResourceManager.GetString("Horoscope6648", resourceCulture);
            }
        }
        
        internal static string Horoscope6649 {
            get {
                return ResourceManager.GetString("Horoscope6649", resourceCulture);
            }
        }
        
        internal static string Horoscope665 {
            get {
                return ResourceManager.GetString("Horoscope665", resourceCulture);
            }
        }
        
        internal static string Horoscope6650 {
            get {
                return ResourceManager.GetString("Horoscope6650", resourceCulture);
            }
        }
        
        internal static string Horoscope6651 {
            get {
                return ResourceManager.GetString("Horoscope6651", resourceCulture);
            }
        }
        
        internal static string Horoscope6652 {
            get {
                return ResourceManager.GetString("Horoscope6652", resourceCulture);
            }
        }
        
        internal static string Horoscope6653 {
            get {
                return ResourceManager.GetString("Horoscope6653", resourceCulture);
            }
        }
        
        internal static string Horoscope6654 {
            get {
                return ResourceManager.GetString("Horoscope6654", resourceCulture);
            }
        }
        
        internal static string Horoscope6655 {
            get {
                return ResourceManager.GetString("Horoscope6655", resourceCulture);
            }
        }
        
        internal static string Horoscope6656 {
            get {
                return ResourceManager.GetString("Horoscope6656", resourceCulture);
            }
        }
        
        internal static string Horoscope6657 {
            get {
                return ResourceManager.GetString("Horoscope6657", resourceCulture);
            }
        }
        
        internal static string Horoscope6658 {
            get {
                return ResourceManager.GetString("Horoscope6658", resourceCulture);
            }
        }
        
        internal static string Horoscope6659 {
            get {
                return ResourceManager.GetString("Horoscope6659", resourceCulture);
            }
        }
        
        internal static string Horoscope666 {
            get {
                return ResourceManager.GetString("Horoscope666", resourceCulture);
            }
        }
        
        internal static string Horoscope6660 {
            get {
                return ResourceManager.GetString("Horoscope6660", resourceCulture);
            }
        }
        
        internal static string Horoscope6661 {
            get {
                return ResourceManager.GetString("Horoscope6661", resourceCulture);
            }
        }
        
        internal static string Horoscope6662 {
            get {
                return ResourceManager.GetString("Horoscope6662", resourceCulture);
            }
        }
        
        internal static string Horoscope6663 {
            get {
                return ResourceManager.GetString("Horoscope6663", resourceCulture);
            }
        }
        
        internal static string Horoscope6664 {
            get {
                return ResourceManager.GetString("Horoscope6664", resourceCulture);
            }
        }
        
        internal static string Horoscope6665 {
            get {
                return ResourceManager.GetString("Horoscope6665", resourceCulture);
            }
        }
        
        internal static string Horoscope6666 {
            get {
                return ResourceManager.GetString("Horoscope6666", resourceCulture);
            }
        }
        
        internal static string Horoscope6667 {
            get {
                return ResourceManager.GetString("Horoscope6667", resourceCulture);
            }
        }
        
        internal static string Horoscope6668 {
            get {
                return ResourceManager.GetString("Horoscope6668", resourceCulture);
            }
        }
        
        internal static string Horoscope6669 {
            get {
                return ResourceManager.GetString("Horoscope6669", resourceCulture);
            }
        }
        
        internal static string Horoscope667 {
            get {
                return ResourceManager.GetString("Horoscope667", resourceCulture);
            }
        }
        
        internal static string Horoscope6670 {
            get {
                return ResourceManager.GetString("Horoscope6670", resourceCulture);
            }
        }
        
        internal static string Horoscope6671 {
            get {
                return ResourceManager.GetString("Horoscope6671", resourceCulture);
            }
        }
        
        internal static string Horoscope6672 {
            get {
                return ResourceManager.GetString("Horoscope6672", resourceCulture);
            }
        }
        
        internal static string Horoscope6673 {
            get {
                return ResourceManager.GetString("Horoscope6673", resourceCulture);
            }
        }
        
        internal static string Horoscope6674 {
            get {
                return ResourceManager.GetString("Horoscope6674", resourceCulture);
            }
        }
        
        internal static string Horoscope6675 {
            get {
                return ResourceManager.GetString("Horoscope6675", resourceCulture);
            }
        }
        
        internal static string Horoscope6676 {
            get {
                return ResourceManager.GetString("Horoscope6676", resourceCulture);
            }
        }
        
        internal static string Horoscope6677 {
            get {
                return ResourceManager.GetString("Horoscope6677", resourceCulture);
            }
        }
        
        internal static string Horoscope6678 {
            get {
                return ResourceManager.GetString("Horoscope6678", resourceCulture);
            }
        }
        
        internal static string Horoscope6679 {
            get {
                return ResourceManager.GetString("Horoscope6679", resourceCulture);
            }
        }
        
        internal static string Horoscope668 {
            get {
                return ResourceManager.GetString("Horoscope668", resourceCulture);
            }
        }
        
        internal static string Horoscope6680 {
            get {
                return ResourceManager.GetString("Horoscope6680", resourceCulture);
            }
        }
        
        internal static string Horoscope6681 {
            get {
                return ResourceManager.GetString("Horoscope6681", resourceCulture);
            }
        }
        
        internal static string Horoscope6682 {
            get {
                return ResourceManager.GetString("Horoscope6682", resourceCulture);
            }
        }
        
        internal static string Horoscope6683 {
            get {
                return ResourceManager.GetString("Horoscope6683", resourceCulture);
            }
        }
        
        internal static string Horoscope6684 {
            get {
                return ResourceManager.GetString("Horoscope6684", resourceCulture);
            }
        }
        
        internal static string Horoscope6685 {
            get {
                return ResourceManager.GetString("Horoscope6685", resourceCulture);
            }
        }
        
        internal static string Horoscope6686 {
            get {
                return ResourceManager.GetString("Horoscope6686", resourceCulture);
            }
        }
        
        internal static string Horoscope6687 {
            get {
                return ResourceManager.GetString("Horoscope6687", resourceCulture);
            }
        }
        
        internal static string Horoscope6688 {
            get {
                return ResourceManager.GetString("Horoscope6688", resourceCulture);
            }
        }
        
        internal static string Horoscope6689 {
            get {
                return ResourceManager.GetString("Horoscope6689", resourceCulture);
            }
        }
        
        internal static string Horoscope669 {
            get {
                return ResourceManager.GetString("Horoscope669", resourceCulture);
            }
        }
        
        internal static string Horoscope6690 {
            get {
                return ResourceManager.GetString("Horoscope6690", resourceCulture);
            }
        }
        
        internal static string Horoscope6691 {
            get {
                return ResourceManager.GetString("Horoscope6691", resourceCulture);
            }
        }
        
        internal static string Horoscope6692 {
            get {
                return ResourceManager.GetString("Horoscope6692", resourceCulture);
            }
        }
        
        internal static string Horoscope6693 {
            get {
                return ResourceManager.GetString("Horoscope6693", resourceCulture);
            }
        }
        
        internal static string Horoscope6694 {
            get {
                return ResourceManager.GetString("Horoscope6694", resourceCulture);
            }
        }
        
        internal static string Horoscope6695 {
            get {
                return ResourceManager.GetString("Horoscope6695", resourceCulture);
            }
        }
        
        internal static string Horoscope6696 {
            get {
                return ResourceManager.GetString("Horoscope6696", resourceCulture);
            }
        }
        
        internal static string Horoscope6697 {
            get {
                return ResourceManager.GetString("Horoscope6697", resourceCulture);
            }
        }
        
        internal static string Horoscope6698 {
            get {
                return ResourceManager.GetString("Horoscope6698", resourceCulture);
            }
        }
        
        internal static string Horoscope6699 {
            get {
                return ResourceManager.GetString("Horoscope6699", resourceCulture);
            }
        }
        
        internal static string Horoscope67 {
            get {
                return ResourceManager.GetString("Horoscope67", resourceCulture);
            }
        }
        
        internal static string Horoscope670 {
            get {
                return ResourceManager.GetString("Horoscope670", resourceCulture);
            }
        }
        
        internal static string Horoscope6700 {
            get {
                return ResourceManager.GetString("Horoscope6700", resourceCulture);
            }
        }
        
        internal static string Horoscope6701 {
            get {
                return ResourceManager.GetString("Horoscope6701", resourceCulture);
            }
        }
        
        internal static string Horoscope6702 {
            get {
                return ResourceManager.GetString("Horoscope6702", resourceCulture);
            }
        }
    }
}
