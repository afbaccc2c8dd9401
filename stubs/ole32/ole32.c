/*
 * Stand-in for COM activation (ole32) under Mono on Linux; not part of the product.
 * There is no COM runtime here: CoCreateInstance hands every creation to the factory that
 * managed code registered with SetClassFactory. Built as libole32.so beside the assembly
 * that calls SetClassFactory.
 */

typedef int (*class_factory_t)(const void *clsid, void **ppv);

static class_factory_t factory;

void SetClassFactory(class_factory_t f)
{
    factory = f;
}

int CoCreateInstance(const void *clsid, void *outer, unsigned ctx, const void *iid, void **ppv)
{
    (void)outer;
    (void)ctx;
    (void)iid;
    if (factory == 0) {
        *ppv = 0;
        return (int)0x80040154; /* REGDB_E_CLASSNOTREG */
    }
    return factory(clsid, ppv);
}
