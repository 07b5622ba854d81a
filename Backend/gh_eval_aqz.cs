/*
 * Holds the injected context, service and settings for a date-range search, along with two fixed
 * integer sets, and resolves one field type once in a static constructor so that every instance
 * shares it.
 */
using gh_eval_ayz.gh_eval_g7;

using gh_eval_e3 = gh_eval_ayz.gh_eval_e3;

using gh_eval_rr = gh_eval_ayz.gh_eval_rr;

using gh_eval_r3 = gh_eval_ayz.gh_eval_r3;

using gh_eval_t8 = gh_eval_ayz.gh_eval_t8;

using gh_eval_vz = gh_eval_ayz.gh_eval_vz;

using Microsoft.Extensions.DependencyInjection;

using NHibernate;

using Priravio.Redux.Model;

using System;

using System.Collections.Generic;

using System.Collections.Immutable;


using System.Linq;

using System.Linq.Expressions;


using System.Runtime.CompilerServices;



using VeltaZa.Backend.Indexing.Contracts;

using VeltaZa.Backend.Search.Contracts;

using VeltaZa.Model;



internal class SearchDateRangeService(gh_eval_a4i service, gh_eval_aao context, gh_eval_g9 settings)

{

    /// <summary>
    /// Range(1, 2) yields 1 and 2, and Range(6, 12) yields 6 through 17, so the set holds 14 values
    /// and leaves out 3, 4 and 5.
    /// </summary>
    private readonly HashSet<int> _includedValues = [..Enumerable.Range(1, 2), ..Enumerable.Range(6, 12)];



    /// <summary>
    /// Holds 2000 through 2099. The field initializer can read BaseYear because it is a
    /// compile-time constant.
    /// </summary>
    private readonly HashSet<int> _yearValues = [..Enumerable.Range(BaseYear, 100)];

    private static readonly Type _entryFieldType;

    private const int BaseYear = 2000;



    private readonly gh_eval_aao _context = context;

    private readonly gh_eval_a4i _service = service;

    private readonly gh_eval_g9 _settings = settings;



    static SearchDateRangeService()

    {

        _entryFieldType = gh_eval_w7.eval_a(

            () => new gh_eval_ayz.gp(default(DateTime), new List<gh_eval_ay0>()).b).FieldType;

    }

}
