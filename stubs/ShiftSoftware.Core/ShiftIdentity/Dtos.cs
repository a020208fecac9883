// Stand-in for ShiftSoftware.ShiftIdentity.Core (no registry here serves it): the identity server's
// list rows that the pages show in foreign columns and autocompletes.
using ShiftSoftware.ShiftEntity.Model.Dtos;

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.Company
{
    public class CompanyListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
    }
}

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.CompanyBranch
{
    public class CompanyBranchListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
        public string? CompanyId { get; set; }
    }
}

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.Team
{
    public class TeamListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
        public string? CompanyId { get; set; }
    }
}

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.City
{
    public class CityListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
    }
}

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.Brand
{
    public class BrandListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
    }
}

namespace ShiftSoftware.ShiftIdentity.Core.DTOs.Department
{
    public class DepartmentListDTO : ShiftEntityListDTO
    {
        public string? Name { get; set; }
    }
}
