// Stand-in for the product's backend API and identity server: the table of entity sets it serves, each with the
// DTO its forms post and the DTO its list answers; a ticket set also names its event set.
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Brand;
using ShiftSoftware.ShiftIdentity.Core.DTOs.City;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Company;
using ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Department;
using ShiftSoftware.ShiftIdentity.Core.DTOs.Team;
using Tickets.Shared.DTOs;
using Tickets.Shared.DTOs.AccountDeletion;
using Tickets.Shared.DTOs.AppointmentConfirmation;
using Tickets.Shared.DTOs.CSI;
using Tickets.Shared.DTOs.ExternalLeads;
using Tickets.Shared.DTOs.GeneralTicket;
using Tickets.Shared.DTOs.LostAUIO;
using Tickets.Shared.DTOs.SSC;
using Tickets.Shared.DTOs.ServiceBooking;
using Tickets.Shared.DTOs.ServiceReminder;
using Tickets.Shared.DTOs.TestDrive;
using Tickets.Shared.DTOs.VehicleEvaluation;
using Tickets.Shared.DTOs.VehicleQuotation;
using Tickets.Shared.DTOs.VOC;

namespace Tickets.Api;

/// <summary>An entity set: what its forms post (<see cref="FormDTO"/>), what its list answers (<see cref="ListDTO"/>)
/// and, for a ticket set, the set its events go to.</summary>
public record EntitySet(string Name, Type FormDTO, Type ListDTO, string EventSet = null)
{
    /// <summary>The OData model of the list rows, which the query options are parsed against.</summary>
    public IEdmModel Model { get; } = BuildModel(Name, ListDTO);

    static IEdmModel BuildModel(string name, Type listDTO)
    {
        var builder = new ODataConventionModelBuilder();
        var entity = builder.AddEntityType(listDTO);
        entity.HasKey(listDTO.GetProperty("ID"));
        builder.AddEntitySet(name, entity);
        return builder.GetEdmModel();
    }
}

public static class EntitySets
{
    public static readonly EntitySet[] All =
    [
        .. Ticket("CSI", typeof(CSIDTO), typeof(CSIListDTO), typeof(CSIEventListDTO)),
        .. Ticket("LostAUIO", typeof(LostAUIODTO), typeof(LostAUIOListDTO), typeof(LostAUIOEventListDTO)),
        .. Ticket("TestDrive", typeof(TestDriveDTO), typeof(TestDriveListDTO), typeof(TestDriveEventListDTO)),
        .. Ticket("ServiceBooking", typeof(ServiceBookingDTO), typeof(ServiceBookingListDTO), typeof(ServiceBookingEventListDTO)),
        .. Ticket("SSC", typeof(SSCDTO), typeof(SSCListDTO), typeof(SSCEventListDTO)),
        .. Ticket("VehicleQuotation", typeof(VehicleQuotationDTO), typeof(VehicleQuotationListDTO), typeof(VehicleQuotationEventListDTO)),
        .. Ticket("VehicleEvaluation", typeof(VehicleEvaluationDTO), typeof(VehicleEvaluationListDTO), typeof(VehicleEvaluationEventListDTO)),
        .. Ticket("VOC", typeof(VOCDTO), typeof(VOCListDTO), typeof(VOCEventListDTO)),
        .. Ticket("ExternalLeads", typeof(ExternalLeadsDTO), typeof(ExternalLeadsListDTO), typeof(ExternalLeadsEventListDTO)),
        .. Ticket("AppointmentConfirmation", typeof(AppointmentConfirmationDTO), typeof(AppointmentConfirmationListDTO), typeof(AppointmentConfirmationEventListDTO)),
        .. Ticket("ServiceReminder", typeof(ServiceReminderDTO), typeof(ServiceReminderListDTO), typeof(ServiceReminderEventListDTO)),
        .. Ticket("ServiceReminderArchive", typeof(ServiceReminderDTO), typeof(ServiceReminderListDTO), typeof(ServiceReminderEventListDTO), "ServiceReminderEventArchive"),
        .. Ticket("GeneralTicket", typeof(GeneralTicketDTO), typeof(TicketListDTOBase<GeneralTicketDTO>), typeof(GeneralTicketEventListDTO)),
        new("AccountDeletion", typeof(AccountDeletionDTO), typeof(TicketListDTOBase<AccountDeletionDTO>)),
        new("ExternalLeadsFile", typeof(ExternalLeadsFileDTO), typeof(ExternalLeadsFileDTO)),

        Identity("IdentityCompany", typeof(CompanyListDTO)),
        Identity("IdentityCompanyBranch", typeof(CompanyBranchListDTO)),
        Identity("IdentityTeam", typeof(TeamListDTO)),
        Identity("IdentityCity", typeof(CityListDTO)),
        Identity("IdentityBrand", typeof(BrandListDTO)),
        Identity("IdentityDepartment", typeof(DepartmentListDTO)),
        Identity("IdentityPublicUser", typeof(PublicUserListDTO)),
    ];

    /// <summary>A ticket set and its event set ("{name}Event" unless given).</summary>
    static EntitySet[] Ticket(string name, Type formDTO, Type listDTO, Type eventListDTO, string eventSet = null) =>
        [new(name, formDTO, listDTO, eventSet ?? name + "Event"), new(eventSet ?? name + "Event", eventListDTO, eventListDTO)];

    static EntitySet Identity(string name, Type listDTO) => new(name, listDTO, listDTO);
}
