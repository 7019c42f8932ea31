namespace LorveRia.CommonResources {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    internal partial class ResourceHoroscope {

        internal static string Horoscope4507 {
            get {
                return ResourceManager.GetString("Horoscope4507", resourceCulture);
            }
        }

        internal static string Horoscope4508 {
            get {
                return ResourceManager.GetString("Horoscope4508", resourceCulture);
            }
        }

        internal static string Horoscope4509 {
            get {
                return ResourceManager.GetString("Horoscope4509", resourceCulture);
            }
        }

        internal static string Horoscope451 {
            get {
                return ResourceManager.GetString("Horoscope451", resourceCulture);
            }
        }

        internal static string Horoscope4510 {
            get {
                return ResourceManager.GetString("Horoscope4510", resourceCulture);
            }
        }

        internal static string Horoscope4511 {
            get {
                return ResourceManager.GetString("Horoscope4511", resourceCulture);
            }
        }

        internal static string Horoscope4512 {
            get {
                return ResourceManager.GetString("Horoscope4512", resourceCulture);
            }
        }

        internal static string Horoscope4513 {
            get {
                return ResourceManager.GetString("Horoscope4513", resourceCulture);
            }
        }

        internal static string Horoscope4514 {
            get {
                return ResourceManager.GetString("Horoscope4514", resourceCulture);
            }
        }

        internal static string Horoscope4515 {
            get {
                return ResourceManager.GetString("Horoscope4515", resourceCulture);
            }
        }

        internal static string Horoscope4516 {
            get {
                return ResourceManager.GetString("Horoscope4516", resourceCulture);
            }
        }

        internal static string Horoscope4517 {
            get {
                return ResourceManager.GetString("Horoscope4517", resourceCulture);
            }
        }

        internal static string Horoscope4518 {
            get {
                return ResourceManager.GetString("Horoscope4518", resourceCulture);
            }
        }

        internal static string Horoscope4519 {
            get {
                return ResourceManager.GetString("Horoscope4519", resourceCulture);
            }
        }

        internal static string Horoscope452 {
            get {
                return ResourceManager.GetString("Horoscope452", resourceCulture);
            }
        }

        internal static string Horoscope4520 {
            get {
                return ResourceManager.GetString("Horoscope4520", resourceCulture);
            }
        }

        internal static string Horoscope4521 {
            get {
                return ResourceManager.GetString("Horoscope4521", resourceCulture);
            }
        }

        internal static string Horoscope4522 {
            get {
                return ResourceManager.GetString("Horoscope4522", resourceCulture);
            }
        }

        internal static string Horoscope4523 {
            get {
                return ResourceManager.GetString("Horoscope4523", resourceCulture);
            }
        }

        internal static string Horoscope4524 {
            get {
                return ResourceManager.GetString("Horoscope4524", resourceCulture);
            }
        }

        internal static string Horoscope4525 {
            get {
                return ResourceManager.GetString("Horoscope4525", resourceCulture);
            }
        }

        internal static string Horoscope4526 {
            get {
                return ResourceManager.GetString("Horoscope4526", resourceCulture);
            }
        }

        internal static string Horoscope4527 {
            get {
                return ResourceManager.GetString("Horoscope4527", resourceCulture);
            }
        }

        internal static string Horoscope4528 {
            get {
                return ResourceManager.GetString("Horoscope4528", resourceCulture);
            }
        }

        internal static string Horoscope4529 {
            get {
                return ResourceManager.GetString("Horoscope4529", resourceCulture);
            }
        }

        internal static string Horoscope453 {
            get {
                return ResourceManager.GetString("Horoscope453", resourceCulture);
            }
        }

        internal static string Horoscope4530 {
            get {
                return ResourceManager.GetString("Horoscope4530", resourceCulture);
            }
        }

        internal static string Horoscope4531 {
            get {
                return ResourceManager.GetString("Horoscope4531", resourceCulture);
            }
        }

        internal static string Horoscope4532 {
            get {
                return ResourceManager.GetString("Horoscope4532", resourceCulture);
            }
        }

        internal static string Horoscope4533 {
            get {
                return ResourceManager.GetString("Horoscope4533", resourceCulture);
            }
        }

        internal static string Horoscope4534 {
            get {
                return ResourceManager.GetString("Horoscope4534", resourceCulture);
            }
        }

        internal static string Horoscope4535 {
            get {
                return ResourceManager.GetString("Horoscope4535", resourceCulture);
            }
        }

        internal static string Horoscope4536 {
            get {
                return ResourceManager.GetString("Horoscope4536", resourceCulture);
            }
        }

        internal static string Horoscope4537 {
            get {
                return ResourceManager.GetString("Horoscope4537", resourceCulture);
            }
        }

        internal static string Horoscope4538 {
            get {
                return ResourceManager.GetString("Horoscope4538", resourceCulture);
            }
        }

        internal static string Horoscope4539 {
            get {
                return ResourceManager.GetString("Horoscope4539", resourceCulture);
            }
        }

        internal static string Horoscope454 {
            get {
                return ResourceManager.GetString("Horoscope454", resourceCulture);
            }
        }

        internal static string Horoscope4540 {
            get {
                return ResourceManager.GetString("Horoscope4540", resourceCulture);
            }
        }

        internal static string Horoscope4541 {
            get {
                return ResourceManager.GetString("Horoscope4541", resourceCulture);
            }
        }

        internal static string Horoscope4542 {
            get {
                return ResourceManager.GetString("Horoscope4542", resourceCulture);
            }
        }

        internal static string Horoscope4543 {
            get {
                return ResourceManager.GetString("Horoscope4543", resourceCulture);
            }
        }

        internal static string Horoscope4544 {
            get {
                return ResourceManager.GetString("Horoscope4544", resourceCulture);
            }
        }

        internal static string Horoscope4545 {
            get {
                return ResourceManager.GetString("Horoscope4545", resourceCulture);
            }
        }

        internal static string Horoscope4546 {
            get {
                return ResourceManager.GetString("Horoscope4546", resourceCulture);
            }
        }

        internal static string Horoscope4547 {
            get {
                return ResourceManager.GetString("Horoscope4547", resourceCulture);
            }
        }

        internal static string Horoscope4548 {
            get {
                return ResourceManager.GetString("Horoscope4548", resourceCulture);
            }
        }

        internal static string Horoscope4549 {
            get {
                return ResourceManager.GetString("Horoscope4549", resourceCulture);
            }
        }

        internal static string Horoscope455 {
            get {
                return ResourceManager.GetString("Horoscope455", resourceCulture);
            }
        }

        internal static string Horoscope4550 {
            get {
                return ResourceManager.GetString("Horoscope4550", resourceCulture);
            }
        }

        internal static string Horoscope4551 {
            get {
                return ResourceManager.GetString("Horoscope4551", resourceCulture);
            }
        }

        internal static string Horoscope4552 {
            get {
                return ResourceManager.GetString("Horoscope4552", resourceCulture);
            }
        }

        internal static string Horoscope4553 {
            get {
                return ResourceManager.GetString("Horoscope4553", resourceCulture);
            }
        }

        internal static string Horoscope4554 {
            get {
                return ResourceManager.GetString("Horoscope4554", resourceCulture);
            }
        }

        internal static string Horoscope4555 {
            get {
                return ResourceManager.GetString("Horoscope4555", resourceCulture);
            }
        }

        internal static string Horoscope4556 {
            get {
                return ResourceManager.GetString("Horoscope4556", resourceCulture);
            }
        }

        internal static string Horoscope4557 {
            get {
                return ResourceManager.GetString("Horoscope4557", resourceCulture);
            }
        }

        internal static string Horoscope4558 {
            get {
                return ResourceManager.GetString("Horoscope4558", resourceCulture);
            }
        }

        internal static string Horoscope4559 {
            get {
                return ResourceManager.GetString("Horoscope4559", resourceCulture);
            }
        }

        internal static string Horoscope456 {
            get {
                return ResourceManager.GetString("Horoscope456", resourceCulture);
            }
        }

        internal static string Horoscope4560 {
            get {
                return ResourceManager.GetString("Horoscope4560", resourceCulture);
            }
        }

        internal static string Horoscope4561 {
            get {
                return ResourceManager.GetString("Horoscope4561", resourceCulture);
            }
        }

        internal static string Horoscope4562 {
            get {
                return ResourceManager.GetString("Horoscope4562", resourceCulture);
            }
        }

        internal static string Horoscope4563 {
            get {
                return ResourceManager.GetString("Horoscope4563", resourceCulture);
            }
        }

        internal static string Horoscope4564 {
            get {
                return ResourceManager.GetString("Horoscope4564", resourceCulture);
            }
        }

        internal static string Horoscope4565 {
            get {
                return ResourceManager.GetString("Horoscope4565", resourceCulture);
            }
        }

        internal static string Horoscope4566 {
            get {
                return ResourceManager.GetString("Horoscope4566", resourceCulture);
            }
        }

        internal static string Horoscope4567 {
            get {
                return ResourceManager.GetString("Horoscope4567", resourceCulture);
            }
        }

        internal static string Horoscope4568 {
            get {
                return ResourceManager.GetString("Horoscope4568", resourceCulture);
            }
        }

        internal static string Horoscope4569 {
            get {
                return ResourceManager.GetString("Horoscope4569", resourceCulture);
            }
        }

        internal static string Horoscope457 {
            get {
                return ResourceManager.GetString("Horoscope457", resourceCulture);
            }
        }

        internal static string Horoscope4570 {
            get {
                return ResourceManager.GetString("Horoscope4570", resourceCulture);
            }
        }

        internal static string Horoscope4571 {
            get {
                return ResourceManager.GetString("Horoscope4571", resourceCulture);
            }
        }

        internal static string Horoscope4572 {
            get {
                return ResourceManager.GetString("Horoscope4572", resourceCulture);
            }
        }

        internal static string Horoscope4573 {
            get {
                return ResourceManager.GetString("Horoscope4573", resourceCulture);
            }
        }

        internal static string Horoscope4574 {
            get {
                return ResourceManager.GetString("Horoscope4574", resourceCulture);
            }
        }

        internal static string Horoscope4575 {
            get {
                return ResourceManager.GetString("Horoscope4575", resourceCulture);
            }
        }

        internal static string Horoscope4576 {
            get {
                return ResourceManager.GetString("Horoscope4576", resourceCulture);
            }
        }

        internal static string Horoscope4577 {
            get {
                return ResourceManager.GetString("Horoscope4577", resourceCulture);
            }
        }

        internal static string Horoscope4578 {
            get {
                return ResourceManager.GetString("Horoscope4578", resourceCulture);
            }
        }

        internal static string Horoscope4579 {
            get {
                return ResourceManager.GetString("Horoscope4579", resourceCulture);
            }
        }

        internal static string Horoscope458 {
            get {
                return ResourceManager.GetString("Horoscope458", resourceCulture);
            }
        }

        internal static string Horoscope4580 {
            get {
                return ResourceManager.GetString("Horoscope4580", resourceCulture);
            }
        }

        internal static string Horoscope4581 {
            get {
                return ResourceManager.GetString("Horoscope4581", resourceCulture);
            }
        }

        internal static string Horoscope4582 {
            get {
                return ResourceManager.GetString("Horoscope4582", resourceCulture);
            }
        }

        internal static string Horoscope4583 {
            get {
                return ResourceManager.GetString("Horoscope4583", resourceCulture);
            }
        }

        internal static string Horoscope4584 {
            get {
                return ResourceManager.GetString("Horoscope4584", resourceCulture);
            }
        }

        internal static string Horoscope4585 {
            get {
                return ResourceManager.GetString("Horoscope4585", resourceCulture);
            }
        }

        internal static string Horoscope4586 {
            get {
                return ResourceManager.GetString("Horoscope4586", resourceCulture);
            }
        }

        internal static string Horoscope4587 {
            get {
                return ResourceManager.GetString("Horoscope4587", resourceCulture);
            }
        }

        internal static string Horoscope4588 {
            get {
                return ResourceManager.GetString("Horoscope4588", resourceCulture);
            }
        }

        internal static string Horoscope4589 {
            get {
                return ResourceManager.GetString("Horoscope4589", resourceCulture);
            }
        }

        internal static string Horoscope459 {
            get {
                return ResourceManager.GetString("Horoscope459", resourceCulture);
            }
        }

        internal static string Horoscope4590 {
            get {
                return ResourceManager.GetString("Horoscope4590", resourceCulture);
            }
        }

        internal static string Horoscope4591 {
            get {
                return ResourceManager.GetString("Horoscope4591", resourceCulture);
            }
        }

        internal static string Horoscope4592 {
            get {
                return ResourceManager.GetString("Horoscope4592", resourceCulture);
            }
        }

        internal static string Horoscope4593 {
            get {
                return ResourceManager.GetString("Horoscope4593", resourceCulture);
            }
        }

        internal static string Horoscope4594 {
            get {
                return ResourceManager.GetString("Horoscope4594", resourceCulture);
            }
        }

        internal static string Horoscope4595 {
            get {
                return ResourceManager.GetString("Horoscope4595", resourceCulture);
            }
        }

        internal static string Horoscope4596 {
            get {
                return ResourceManager.GetString("Horoscope4596", resourceCulture);
            }
        }

        internal static string Horoscope4597 {
            get {
                return ResourceManager.GetString("Horoscope4597", resourceCulture);
            }
        }

        internal static string Horoscope4598 {
            get {
                return ResourceManager.GetString("Horoscope4598", resourceCulture);
            }
        }

        internal static string Horoscope4599 {
            get {
                return ResourceManager.GetString("Horoscope4599", resourceCulture);
            }
        }

        internal static string Horoscope46 {
            get {
                return ResourceManager.GetString("Horoscope46", resourceCulture);
            }
        }

        internal static string Horoscope460 {
            get {
                return ResourceManager.GetString("Horoscope460", resourceCulture);
            }
        }

        internal static string Horoscope4600 {
            get {
                return ResourceManager.GetString("Horoscope4600", resourceCulture);
            }
        }

        internal static string Horoscope4601 {
            get {
                return ResourceManager.GetString("Horoscope4601", resourceCulture);
            }
        }

        internal static string Horoscope4602 {
            get {
                return ResourceManager.GetString("Horoscope4602", resourceCulture);
            }
        }

        internal static string Horoscope4603 {
            get {
                return ResourceManager.GetString("Horoscope4603", resourceCulture);
            }
        }

        internal static string Horoscope4604 {
            get {
                return ResourceManager.GetString("Horoscope4604", resourceCulture);
            }
        }

        internal static string Horoscope4605 {
            get {
                return ResourceManager.GetString("Horoscope4605", resourceCulture);
            }
        }

        internal static string Horoscope4606 {
            get {
                return ResourceManager.GetString("Horoscope4606", resourceCulture);
            }
        }

        internal static string Horoscope4607 {
            get {
                return ResourceManager.GetString("Horoscope4607", resourceCulture);
            }
        }

        internal static string Horoscope4608 {
            get {
                return ResourceManager.GetString("Horoscope4608", resourceCulture);
            }
        }

        internal static string Horoscope4609 {
            get {
                return ResourceManager.GetString("Horoscope4609", resourceCulture);
            }
        }

        internal static string Horoscope461 {
            get {
                return ResourceManager.GetString("Horoscope461", resourceCulture);
            }
        }

        internal static string Horoscope4610 {
            get {
                return ResourceManager.GetString("Horoscope4610", resourceCulture);
            }
        }

        internal static string Horoscope4611 {
            get {
                return ResourceManager.GetString("Horoscope4611", resourceCulture);
            }
        }

        internal static string Horoscope4612 {
            get {
                return ResourceManager.GetString("Horoscope4612", resourceCulture);
            }
        }

        internal static string Horoscope4613 {
            get {
                return ResourceManager.GetString("Horoscope4613", resourceCulture);
            }
        }

        internal static string Horoscope4614 {
            get {
                return ResourceManager.GetString("Horoscope4614", resourceCulture);
            }
        }

        internal static string Horoscope4615 {
            get {
                return ResourceManager.GetString("Horoscope4615", resourceCulture);
            }
        }

        internal static string Horoscope4616 {
            get {
                return ResourceManager.GetString("Horoscope4616", resourceCulture);
            }
        }

        internal static string Horoscope4617 {
            get {
                return ResourceManager.GetString("Horoscope4617", resourceCulture);
            }
        }

        internal static string Horoscope4618 {
            get {
                return ResourceManager.GetString("Horoscope4618", resourceCulture);
            }
        }

        internal static string Horoscope4619 {
            get {
                return ResourceManager.GetString("Horoscope4619", resourceCulture);
            }
        }

        internal static string Horoscope462 {
            get {
                return ResourceManager.GetString("Horoscope462", resourceCulture);
            }
        }

        internal static string Horoscope4620 {
            get {
                return ResourceManager.GetString("Horoscope4620", resourceCulture);
            }
        }

        internal static string Horoscope4621 {
            get {
                return ResourceManager.GetString("Horoscope4621", resourceCulture);
            }
        }

        internal static string Horoscope4622 {
            get {
                return ResourceManager.GetString("Horoscope4622", resourceCulture);
            }
        }

        internal static string Horoscope4623 {
            get {
                return ResourceManager.GetString("Horoscope4623", resourceCulture);
            }
        }

        internal static string Horoscope4624 {
            get {
                return ResourceManager.GetString("Horoscope4624", resourceCulture);
            }
        }

        internal static string Horoscope4625 {
            get {
                return ResourceManager.GetString("Horoscope4625", resourceCulture);
            }
        }

        internal static string Horoscope4626 {
            get {
                return ResourceManager.GetString("Horoscope4626", resourceCulture);
            }
        }

        internal static string Horoscope4627 {
            get {
                return ResourceManager.GetString("Horoscope4627", resourceCulture);
            }
        }

        internal static string Horoscope4628 {
            get {
                return ResourceManager.GetString("Horoscope4628", resourceCulture);
            }
        }

        internal static string Horoscope4629 {
            get {
                return ResourceManager.GetString("Horoscope4629", resourceCulture);
            }
        }

        internal static string Horoscope463 {
            get {
                return ResourceManager.GetString("Horoscope463", resourceCulture);
            }
        }

        internal static string Horoscope4630 {
            get {
                return ResourceManager.GetString("Horoscope4630", resourceCulture);
            }
        }

        internal static string Horoscope4631 {
            get {
                return ResourceManager.GetString("Horoscope4631", resourceCulture);
            }
        }

        internal static string Horoscope4632 {
            get {
                return ResourceManager.GetString("Horoscope4632", resourceCulture);
            }
        }

        internal static string Horoscope4633 {
            get {
                return ResourceManager.GetString("Horoscope4633", resourceCulture);
            }
        }

        internal static string Horoscope4634 {
            get {
                return ResourceManager.GetString("Horoscope4634", resourceCulture);
            }
        }

        internal static string Horoscope4635 {
            get {
                return ResourceManager.GetString("Horoscope4635", resourceCulture);
            }
        }

        internal static string Horoscope4636 {
            get {
                return ResourceManager.GetString("Horoscope4636", resourceCulture);
            }
        }

        internal static string Horoscope4637 {
            get {
                return ResourceManager.GetString("Horoscope4637", resourceCulture);
            }
        }

        internal static string Horoscope4638 {
            get {
                return ResourceManager.GetString("Horoscope4638", resourceCulture);
            }
        }

        internal static string Horoscope4639 {
            get {
                return ResourceManager.GetString("Horoscope4639", resourceCulture);
            }
        }

        internal static string Horoscope464 {
            get {
                return ResourceManager.GetString("Horoscope464", resourceCulture);
            }
        }

        internal static string Horoscope4640 {
            get {
                return ResourceManager.GetString("Horoscope4640", resourceCulture);
            }
        }

        internal static string Horoscope4641 {
            get {
                return ResourceManager.GetString("Horoscope4641", resourceCulture);
            }
        }

        internal static string Horoscope4642 {
            get {
                return ResourceManager.GetString("Horoscope4642", resourceCulture);
            }
        }

        internal static string Horoscope4643 {
            get {
                return ResourceManager.GetString("Horoscope4643", resourceCulture);
            }
        }

        internal static string Horoscope4644 {
            get {
                return ResourceManager.GetString("Horoscope4644", resourceCulture);
            }
        }

        internal static string Horoscope4645 {
            get {
                return ResourceManager.GetString("Horoscope4645", resourceCulture);
            }
        }

        internal static string Horoscope4646 {
            get {
                return ResourceManager.GetString("Horoscope4646", resourceCulture);
            }
        }

        internal static string Horoscope4647 {
            get {
                return ResourceManager.GetString("Horoscope4647", resourceCulture);
            }
        }

        internal static string Horoscope4648 {
            get {
                return ResourceManager.GetString("Horoscope4648", resourceCulture);
            }
        }

        internal static string Horoscope4649 {
            get {
                return ResourceManager.GetString("Horoscope4649", resourceCulture);
            }
        }

        internal static string Horoscope465 {
            get {
                return ResourceManager.GetString("Horoscope465", resourceCulture);
            }
        }

        internal static string Horoscope4650 {
            get {
                return ResourceManager.GetString("Horoscope4650", resourceCulture);
            }
        }

        internal static string Horoscope4651 {
            get {
                return ResourceManager.GetString("Horoscope4651", resourceCulture);
            }
        }

        internal static string Horoscope4652 {
            get {
                return ResourceManager.GetString("Horoscope4652", resourceCulture);
            }
        }

        internal static string Horoscope4653 {
            get {
                return ResourceManager.GetString("Horoscope4653", resourceCulture);
            }
        }

        internal static string Horoscope4654 {
            get {
                return ResourceManager.GetString("Horoscope4654", resourceCulture);
            }
        }

        internal static string Horoscope4655 {
            get {
                return ResourceManager.GetString("Horoscope4655", resourceCulture);
            }
        }

        internal static string Horoscope4656 {
            get {
                return ResourceManager.GetString("Horoscope4656", resourceCulture);
            }
        }

        internal static string Horoscope4657 {
            get {
                return ResourceManager.GetString("Horoscope4657", resourceCulture);
            }
        }

        internal static string Horoscope4658 {
            get {
                return ResourceManager.GetString("Horoscope4658", resourceCulture);
            }
        }

        internal static string Horoscope4659 {
            get {
                return ResourceManager.GetString("Horoscope4659", resourceCulture);
            }
        }

        internal static string Horoscope466 {
            get {
                return ResourceManager.GetString("Horoscope466", resourceCulture);
            }
        }

        internal static string Horoscope4660 {
            get {
                return ResourceManager.GetString("Horoscope4660", resourceCulture);
            }
        }

        internal static string Horoscope4661 {
            get {
                return ResourceManager.GetString("Horoscope4661", resourceCulture);
            }
        }

        internal static string Horoscope4662 {
            get {
                return ResourceManager.GetString("Horoscope4662", resourceCulture);
            }
        }

        internal static string Horoscope4663 {
            get {
                return ResourceManager.GetString("Horoscope4663", resourceCulture);
            }
        }

        internal static string Horoscope4664 {
            get {
                return ResourceManager.GetString("Horoscope4664", resourceCulture);
            }
        }

        internal static string Horoscope4665 {
            get {
                return ResourceManager.GetString("Horoscope4665", resourceCulture);
            }
        }

        internal static string Horoscope4666 {
            get {
                return ResourceManager.GetString("Horoscope4666", resourceCulture);
            }
        }

        internal static string Horoscope4667 {
            get {
                return ResourceManager.GetString("Horoscope4667", resourceCulture);
            }
        }

        internal static string Horoscope4668 {
            get {
                return ResourceManager.GetString("Horoscope4668", resourceCulture);
            }
        }

        internal static string Horoscope4669 {
            get {
                return ResourceManager.GetString("Horoscope4669", resourceCulture);
            }
        }

        internal static string Horoscope467 {
            get {
                return ResourceManager.GetString("Horoscope467", resourceCulture);
            }
        }

        internal static string Horoscope4670 {
            get {
                return ResourceManager.GetString("Horoscope4670", resourceCulture);
            }
        }

        internal static string Horoscope4671 {
            get {
                return ResourceManager.GetString("Horoscope4671", resourceCulture);
            }
        }

        internal static string Horoscope4672 {
            get {
                return ResourceManager.GetString("Horoscope4672", resourceCulture);
            }
        }

        internal static string Horoscope4673 {
            get {
                return ResourceManager.GetString("Horoscope4673", resourceCulture);
            }
        }

        internal static string Horoscope4674 {
            get {
                return ResourceManager.GetString("Horoscope4674", resourceCulture);
            }
        }

        internal static string Horoscope4675 {
            get {
                return ResourceManager.GetString("Horoscope4675", resourceCulture);
            }
        }

        internal static string Horoscope4676 {
            get {
                return ResourceManager.GetString("Horoscope4676", resourceCulture);
            }
        }

        internal static string Horoscope4677 {
            get {
                return ResourceManager.GetString("Horoscope4677", resourceCulture);
            }
        }

        internal static string Horoscope4678 {
            get {
                return ResourceManager.GetString("Horoscope4678", resourceCulture);
            }
        }

        internal static string Horoscope4679 {
            get {
                return ResourceManager.GetString("Horoscope4679", resourceCulture);
            }
        }

        internal static string Horoscope468 {
            get {
                return ResourceManager.GetString("Horoscope468", resourceCulture);
            }
        }

        internal static string Horoscope4680 {
            get {
                return ResourceManager.GetString("Horoscope4680", resourceCulture);
            }
        }

        internal static string Horoscope4681 {
            get {
                return ResourceManager.GetString("Horoscope4681", resourceCulture);
            }
        }

        internal static string Horoscope4682 {
            get {
                return ResourceManager.GetString("Horoscope4682", resourceCulture);
            }
        }

        internal static string Horoscope4683 {
            get {
                return ResourceManager.GetString("Horoscope4683", resourceCulture);
            }
        }

        internal static string Horoscope4684 {
            get {
                return ResourceManager.GetString("Horoscope4684", resourceCulture);
            }
        }

        internal static string Horoscope4685 {
            get {
                return ResourceManager.GetString("Horoscope4685", resourceCulture);
            }
        }

        internal static string Horoscope4686 {
            get {
                return ResourceManager.GetString("Horoscope4686", resourceCulture);
            }
        }

        internal static string Horoscope4687 {
            get {
                return ResourceManager.GetString("Horoscope4687", resourceCulture);
            }
        }

        internal static string Horoscope4688 {
            get {
                return ResourceManager.GetString("Horoscope4688", resourceCulture);
            }
        }

        internal static string Horoscope4689 {
            get {
                return ResourceManager.GetString("Horoscope4689", resourceCulture);
            }
        }

        internal static string Horoscope469 {
            get {
                return ResourceManager.GetString("Horoscope469", resourceCulture);
            }
        }

        internal static string Horoscope4690 {
            get {
                return ResourceManager.GetString("Horoscope4690", resourceCulture);
            }
        }

        internal static string Horoscope4691 {
            get {
                return ResourceManager.GetString("Horoscope4691", resourceCulture);
            }
        }

        internal static string Horoscope4692 {
            get {
                return ResourceManager.GetString("Horoscope4692", resourceCulture);
            }
        }

        internal static string Horoscope4693 {
            get {
                return ResourceManager.GetString("Horoscope4693", resourceCulture);
            }
        }

        internal static string Horoscope4694 {
            get {
                return ResourceManager.GetString("Horoscope4694", resourceCulture);
            }
        }

        internal static string Horoscope4695 {
            get {
                return ResourceManager.GetString("Horoscope4695", resourceCulture);
            }
        }

        internal static string Horoscope4696 {
            get {
                return ResourceManager.GetString("Horoscope4696", resourceCulture);
            }
        }

        internal static string Horoscope4697 {
            get {
                return ResourceManager.GetString("Horoscope4697", resourceCulture);
            }
        }

        internal static string Horoscope4698 {
            get {
                return ResourceManager.GetString("Horoscope4698", resourceCulture);
            }
        }

        internal static string Horoscope4699 {
            get {
                return ResourceManager.GetString("Horoscope4699", resourceCulture);
            }
        }

        internal static string Horoscope47 {
            get {
                return ResourceManager.GetString("Horoscope47", resourceCulture);
            }
        }

        internal static string Horoscope470 {
            get {
                return ResourceManager.GetString("Horoscope470", resourceCulture);
            }
        }

        internal static string Horoscope4700 {
            get {
                return ResourceManager.GetString("Horoscope4700", resourceCulture);
            }
        }

        internal static string Horoscope4701 {
            get {
                return ResourceManager.GetString("Horoscope4701", resourceCulture);
            }
        }

        internal static string Horoscope4702 {
            get {
                return ResourceManager.GetString("Horoscope4702", resourceCulture);
            }
        }

        internal static string Horoscope4703 {
            get {
                return ResourceManager.GetString("Horoscope4703", resourceCulture);
            }
        }

        internal static string Horoscope4704 {
            get {
                return ResourceManager.GetString("Horoscope4704", resourceCulture);
            }
        }

        internal static string Horoscope4705 {
            get {
                return ResourceManager.GetString("Horoscope4705", resourceCulture);
            }
        }

        internal static string Horoscope4706 {
            get {
                return ResourceManager.GetString("Horoscope4706", resourceCulture);
            }
        }

        internal static string Horoscope4707 {
            get {
                return ResourceManager.GetString("Horoscope4707", resourceCulture);
            }
        }

        internal static string Horoscope4708 {
            get {
                return ResourceManager.GetString("Horoscope4708", resourceCulture);
            }
        }

        internal static string Horoscope4709 {
            get {
                return ResourceManager.GetString("Horoscope4709", resourceCulture);
            }
        }

        internal static string Horoscope471 {
            get {
                return ResourceManager.GetString("Horoscope471", resourceCulture);
            }
        }

        internal static string Horoscope4710 {
            get {
                return ResourceManager.GetString("Horoscope4710", resourceCulture);
            }
        }

        internal static string Horoscope4711 {
            get {
                return ResourceManager.GetString("Horoscope4711", resourceCulture);
            }
        }

        internal static string Horoscope4712 {
            get {
                return ResourceManager.GetString("Horoscope4712", resourceCulture);
            }
        }

        internal static string Horoscope4713 {
            get {
                return ResourceManager.GetString("Horoscope4713", resourceCulture);
            }
        }

        internal static string Horoscope4714 {
            get {
                return ResourceManager.GetString("Horoscope4714", resourceCulture);
            }
        }

        internal static string Horoscope4715 {
            get {
                return ResourceManager.GetString("Horoscope4715", resourceCulture);
            }
        }

        internal static string Horoscope4716 {
            get {
                return ResourceManager.GetString("Horoscope4716", resourceCulture);
            }
        }

        internal static string Horoscope4717 {
            get {
                return ResourceManager.GetString("Horoscope4717", resourceCulture);
            }
        }

        internal static string Horoscope4718 {
            get {
                return ResourceManager.GetString("Horoscope4718", resourceCulture);
            }
        }

        internal static string Horoscope4719 {
            get {
                return ResourceManager.GetString("Horoscope4719", resourceCulture);
            }
        }

        internal static string Horoscope472 {
            get {
                return ResourceManager.GetString("Horoscope472", resourceCulture);
            }
        }

        internal static string Horoscope4720 {
            get {
                return ResourceManager.GetString("Horoscope4720", resourceCulture);
            }
        }

        internal static string Horoscope4721 {
            get {
                return ResourceManager.GetString("Horoscope4721", resourceCulture);
            }
        }

        internal static string Horoscope4722 {
            get {
                return ResourceManager.GetString("Horoscope4722", resourceCulture);
            }
        }

        internal static string Horoscope4723 {
            get {
                return ResourceManager.GetString("Horoscope4723", resourceCulture);
            }
        }

        internal static string Horoscope4724 {
            get {
                return ResourceManager.GetString("Horoscope4724", resourceCulture);
            }
        }

        internal static string Horoscope4725 {
            get {
                return ResourceManager.GetString("Horoscope4725", resourceCulture);
            }
        }

        internal static string Horoscope4726 {
            get {
                return ResourceManager.GetString("Horoscope4726", resourceCulture);
            }
        }
    }
}
